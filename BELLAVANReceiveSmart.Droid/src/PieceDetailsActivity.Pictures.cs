/*
 * Shows the piece's pictures in the four fixed thumbnail slots; a slot without a picture is hidden
 * along with its remove button.
 */
using Android.Graphics;
using Android.Widget;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    /// <summary>
    /// Up to four thumbnails; the remove button beside each is tagged with its 1-based place and
    /// calls RemovePicture.
    /// </summary>
    public partial class PieceDetailsActivity
    {
        /// <summary>
        /// The two arrays are parallel: index i names the i-th thumbnail and its remove button.
        /// </summary>
        static readonly int[] pictureIds = { Resource.Id.picture1, Resource.Id.picture2, Resource.Id.picture3, Resource.Id.picture4 };
        static readonly int[] removeIds = { Resource.Id.removePicture1, Resource.Id.removePicture2, Resource.Id.removePicture3, Resource.Id.removePicture4 };

        private void HidePictures()
        {
            for (var i = 0; i < pictureIds.Length; i++)
            {
                ShowPicture(i, null);
            }
        }

        private void DisplayPictures()
        {
            // Pictures past the fourth are not shown; with 2 pictures slots 0 and 1 are filled and
            // slots 2 and 3 keep their earlier state, which HidePictures clears.
            for (var i = 0; i < Pictures.Count && i < pictureIds.Length; i++)
            {
                ShowPicture(i, Pictures[i]);
            }
        }

        private void ShowPicture(int index, Bitmap picture)
        {
            var image = FindViewById<ImageView>(pictureIds[index]);
            image.SetImageBitmap(picture);
            // A null bitmap gives Gone, so an empty slot takes no space.
            image.Visibility = picture.IsNotNull().ToViewState();
            FindViewById(removeIds[index]).Visibility = image.Visibility;
        }
    }
}
