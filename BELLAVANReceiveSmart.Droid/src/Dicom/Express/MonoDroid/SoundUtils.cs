/*
 * Plays a sound resource once through a new MediaPlayer, releasing the player when playback
 * completes.
 */
using Android.Media;
using Android.Content;

namespace Dicom.Express.MonoDroid
{
    public class SoundUtils
    {
        public static void PlaySound(Context context, int soundFileId)
        {
            var mp = MediaPlayer.Create(context, soundFileId);
            // Subscribed before Start so the release runs when playback ends.
            mp.Completion += (sender, e) => mp.Release();
            mp.Start();
        }
    }
}
