/*
 * Supports taking a photo with an external camera app and preparing the resulting file for
 * display. CreateDirectoryForPictures sets the shared _dir. TakeAPicture then creates a new file
 * name under it, records it in _file and starts the capture activity. The caller's
 * OnActivityResult reads _file back once the picture exists. The bitmap helpers compare an image's
 * pixel count against a bound, scale it down, and rotate it according to the EXIF orientation
 * stored in _file.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.Provider;
using Android.Support.V4.Content;
using Java.IO;
using System;
using static Android.Provider.MediaStore;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    public static class CameraHelpers
    {
        /// <summary>
        /// Most recent capture target, set by TakeAPicture and later read by
        /// PieceDetailsActivity.OnActivityResult and by RotatePicture, so only one capture can be
        /// in flight at a time.
        /// </summary>
        public static File _file;
        /// <summary>
        /// Parent folder for captures; TakeAPicture builds _file from it, so
        /// CreateDirectoryForPictures must run first.
        /// </summary>
        public static File _dir;
        public static Bitmap bitmap;
        private const float MAX_IMAGE_WIDTH = 1920f;
        private const float MAX_IMAGE_HEIGHT = 1080f;

        public static void CreateDirectoryForPictures()
        {
            // The folder is the external storage root itself, which is why TakeAPicture can
            // rebuild the same path from ExternalStorageDirectory.
            _dir = new File(
                Android.OS.Environment.ExternalStorageDirectory.AbsolutePath);
            if (!_dir.Exists()) _dir.Mkdirs();
        }

        public static bool IsThereAnAppToTakePictures(this Activity activity)
        {
            Intent intent = new Intent(ActionImageCapture);
            // MatchDefaultOnly restricts the query to activities that can answer an implicit
            // ACTION_IMAGE_CAPTURE intent; a null or empty result means no camera app is
            // installed.
            var availableActivities = activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
            return availableActivities != null && availableActivities.Count > 0;
        }

        public static void TakeAPicture(this Activity activity)
        {
            try
            {
                Intent intent = new Intent(ActionImageCapture);
                // A fresh GUID per shot keeps earlier pictures from being overwritten.
                var name = $"myPhoto_{Guid.NewGuid()}.jpg";
                _file = new File(_dir, name);

                var path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                path = System.IO.Path.Combine(path, name);

                global::Android.Net.Uri uri = null;
                // From API 23 the output location is passed as a FileProvider content URI, whose
                // authority must match a provider declared in the app manifest; older versions
                // accept a plain file URI.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    uri = FileProvider.GetUriForFile(activity,
                        "com.dicom.dtgreceivesmart.fileprovider",
                        new File(path));
                }
                else
                {
                    uri = global::Android.Net.Uri.FromFile(new File(path));
                }

                intent.PutExtra(MediaStore.ExtraOutput, uri);
                // Request code 0 is not checked by the receiver; any successful result is treated
                // as this capture.
                activity.StartActivityForResult(intent, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static bool IsResizeNeeded(this string fileName, int maxWidth, int maxHeight)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            // Only the dimensions are read into OutWidth/OutHeight, without allocating pixel
            // memory.
            options.InJustDecodeBounds = true;

            BitmapFactory.DecodeFile(fileName, options);
            var height = options.OutHeight;
            var bitmapPixels = options.OutWidth * height;
            var imagePixels = maxWidth * maxHeight;
            // The comparison uses total pixel count, not each side. For example, 4000x3000 gives
            // 12,000,000 pixels, which exceeds 1920x1080 = 2,073,600, so the result is true.
            return bitmapPixels > imagePixels;
        }

        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            // First we get the the dimensions of the file on disk
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(fileName, options);
            var outHeight = options.OutHeight;
            var outWidth = options.OutWidth;

            var bitmapPixels = outWidth * outHeight;
            var imagePixels = width * height;

            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            Bitmap resizedBitmap = BitmapFactory.DecodeFile(fileName);
            if (bitmapPixels > imagePixels)
            {
                int outWidthN, outHeightN;

                // Both branches set the longer side to the width argument and scale the other side
                // by the same ratio. For 4000x3000 with width 1920, the ratio is 0.48, giving
                // 1920x1440. For 3000x4000 it gives 1440x1920.
                if (outWidth > outHeight)
                {
                    outWidthN = width;
                    var ratio = outWidthN / (float)outWidth;
                    outHeightN = (int)Math.Round(outHeight * ratio);
                }
                else
                {
                    outHeightN = width;
                    var ratio = outHeightN / (float)outHeight;
                    outWidthN = (int)Math.Round(outWidth * ratio);
                }

                var newBitmap = Bitmap.CreateScaledBitmap(resizedBitmap, outWidthN, outHeightN, true);
                // The full-size original is recycled once the scaled copy exists, so only the
                // returned bitmap stays alive.
                resizedBitmap.Recycle();
                resizedBitmap = newBitmap;
            }

            return resizedBitmap;
        }

        public static Bitmap RotatePicture(this Bitmap loadedImage)
        {
            Matrix matrix = new Matrix();
            // Orientation is read from the last captured file, not from the bitmap passed in.
            ExifInterface exif = new ExifInterface(_file.Path);
            var correctExif = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Undefined);
            // Each rotation creates a new bitmap and leaves the input unrecycled. Any other EXIF
            // value, including Normal and the flip variants, returns the input unchanged.
            switch (correctExif)
            {
                case Orientation.Rotate180:
                    matrix.PreRotate(180);
                    loadedImage = Bitmap.CreateBitmap(loadedImage, 0, 0, loadedImage.Width, loadedImage.Height, matrix, false);
                    matrix.Dispose();
                    matrix = null;
                    break;
                case Orientation.Rotate90:
                    matrix.PreRotate(90);
                    loadedImage = Bitmap.CreateBitmap(loadedImage, 0, 0, loadedImage.Width, loadedImage.Height, matrix, false);
                    matrix.Dispose();
                    matrix = null;
                    break;
                case Orientation.Rotate270:
                    matrix.PreRotate(270);
                    loadedImage = Bitmap.CreateBitmap(loadedImage, 0, 0, loadedImage.Width, loadedImage.Height, matrix, false);
                    matrix.Dispose();
                    matrix = null;
                    break;
                case Orientation.Undefined:
                    break;
            }
            return loadedImage;
        }
    }
}
