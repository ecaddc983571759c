/*
 * Shows and edits the piece currently selected in the shipment view model's transaction. The user
 * can change its status through a spinner, fill in reference fields for an unlabeled piece, and
 * attach photos. Photos are loaded asynchronously through the image loader, with this activity as
 * listener. OnLoadingComplete appends a thumbnail to Pictures and its URI to PicturesUri, kept as
 * parallel lists. A camera capture is first shrunk on disk by ResizeAndSave, then fed through the
 * same loader. SaveItem copies the spinner choice, the text fields and PicturesUri back into the
 * piece and marks the transaction dirty.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using CALMENO.Mobile.Routing;
using CC.Utilities;
using Dicom.BELLAVANReceiveSmart.Services;
using Java.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using UniversalImageLoader.Core;
using UniversalImageLoader.Core.Assist;
using UniversalImageLoader.Core.Listener;
using static Android.Graphics.Bitmap;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    [Activity(Label = "PieceDetailsActivity", Theme = "@style/Dicom.Theme", ScreenOrientation = ScreenOrientation.Portrait)]
    public partial class PieceDetailsActivity : BaseAppCompatActivity, IImageLoadingListener
    {
        /// <summary>
        /// Pixel bound used by ResizeAndSave and ScaleDownIfNeeded.
        /// </summary>
        private const float MAX_IMAGE_WIDTH = 1920f;
        private const float MAX_IMAGE_HEIGHT = 1080f;

        List<string> statuses;
        Spinner spStatuses;
        StatusesAdapter statusesAdapter;
        TextView etDuns, pieceId, etPackingSlip, etPart, etOtherRef;
        ImageView ivStatus;
        /// <summary>
        /// Pictures and PicturesUri grow and shrink together, so index i in one always matches
        /// index i in the other; RemovePicture depends on this.
        /// </summary>
        private List<Android.Graphics.Bitmap> Pictures;
        private List<string> PicturesUri;
        /// <summary>
        /// Upper limit on photos per piece, checked before the camera is launched.
        /// </summary>
        int maxImages = 4;
        Piece piece;
        ScanTransaction transaction;
        private LinearLayout photosContainer, infoContainer, pieceContainer;
        private bool IsCameraAvailable;
        /// <summary>
        /// Side length in pixels of each square thumbnail, computed in LoadImages.
        /// </summary>
        private int PictureSize;

        int numOfPics;

        private int NumOfPics
        {
            get { return numOfPics; }
            set { numOfPics = value; }
        }

        protected override int LayoutId => Resource.Layout.PieceDetailsActivity;

        protected override int? OptionMenuId => Resource.Menu.ImagesOptionMenu;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Title = "Piece Details";
            // The piece is the selected entry of the view model's current transaction and is
            // edited in place.
            var viewModel = AppRouter.ViewModelForScreen(Screens.ReceiveSmartShipment) as ShipmentReconciliationViewModel;
            transaction = viewModel.CurrentTransaction;
            piece = transaction.Pieces.Selected;

            // Views must be looked up before they are filled. LoadImages runs last because it
            // creates the lists that OnLoadingComplete appends to.
            LoadLayoutControls();
            FillControlsData();
            SetStatus();
            ShowViewsByStatus(piece.State);
            LoadImages();
        }

        private void LoadLayoutControls()
        {
            pieceId = FindViewById<TextView>(Resource.Id.pieceId);
            photosContainer = FindViewById<LinearLayout>(Resource.Id.photosContainer);
            pieceContainer = FindViewById<LinearLayout>(Resource.Id.pieceContainer);
            infoContainer = FindViewById<LinearLayout>(Resource.Id.infoContainer);
            ivStatus = FindViewById<ImageView>(Resource.Id.ivStatus);
            spStatuses = FindViewById<Spinner>(Resource.Id.spStatuses);
            etDuns = FindViewById<TextView>(Resource.Id.etDuns);
            etPackingSlip = FindViewById<TextView>(Resource.Id.etPackingSlip);
            etPart = FindViewById<TextView>(Resource.Id.etPart);
            etOtherRef = FindViewById<TextView>(Resource.Id.etOtherRef);
        }

        private void FillControlsData()
        {
            pieceId.Text = piece.Waybill;
            ivStatus.SetImageDrawable(piece.State.GetStatusImage(this));
            etDuns.Text = piece.Dns;
            etPart.Text = piece.Part;
            etPackingSlip.Text = piece.PackingSlip;
            etOtherRef.Text = piece.OtherRef;
        }

        private void LoadImages()
        {
            var config = ImageLoaderConfiguration.CreateDefault(this.ApplicationContext);
            // The loader is a process-wide singleton, initialized here and destroyed in OnDestroy.
            ImageLoader.Instance.Init(config);

            var screenWidth = Resources.DisplayMetrics.WidthPixels;
            // Two thumbnails fit across the screen after 79 units converted by ToPx are
            // subtracted. For a 1080-pixel-wide screen where ToPx yields 237, each thumbnail is
            // (1080 - 237) / 2 = 421 pixels.
            PictureSize = (screenWidth - (int)79f.ToPx(this)) / 2;

            Pictures = new List<Bitmap>();
            PicturesUri = new List<string>();

            // The camera menu action does nothing unless a capture app was found here.
            IsCameraAvailable = false;
            if (this.IsThereAnAppToTakePictures())
            {
                CameraHelpers.CreateDirectoryForPictures();
                IsCameraAvailable = true;
            }

            if (piece.ImagePaths.Count > 0)
            {
                var imageLoader = ImageLoader.Instance;

                // Each stored URI loads asynchronously; thumbnails are appended in the order loads
                // complete, through OnLoadingComplete.
                foreach (var picture in piece.ImagePaths)
                {
                    imageLoader.LoadImage(picture, this);
                }
            }
        }

        private void SetStatus()
        {
            // The current state decides which states the user may switch to. For a state not
            // matched below, the list stays empty.
            statuses = new List<string>();
            if (piece.State == PieceState.DAMAGED_DELIVERED ||
                piece.State == PieceState.DELIVERED ||
                piece.State == PieceState.LATE_DELIVERED)
            {
                statuses.Add(PieceState.DELIVERED);
                statuses.Add(PieceState.DAMAGED_DELIVERED);
                statuses.Add(PieceState.LATE_DELIVERED);
                statuses.Add(PieceState.MISSING);
            }
            else if (piece.State == PieceState.NOT_ARRIVED)
            {
                statuses.Add(PieceState.NOT_ARRIVED);
                statuses.Add(PieceState.DELIVERED);
                statuses.Add(PieceState.MISSING);
            }
            else if (piece.State == PieceState.OTHER)
            {
                statuses.Add(PieceState.OTHER);
            }
            else if (piece.State == PieceState.MISSING)
            {
                statuses.Add(PieceState.MISSING);
                statuses.Add(PieceState.DELIVERED);
            }
            else if (piece.State == PieceState.DIRECT_CLOSE_WITH_IMAGE)
            {
                statuses.Add(PieceState.DIRECT_CLOSE_WITH_IMAGE);
            }

            statusesAdapter = new StatusesAdapter(this, statuses);
            spStatuses.Adapter = statusesAdapter;

            // A state missing from the list falls back to the first entry.
            var index = statuses.IndexOf(piece.State);
            if (index == -1)
            {
                index = 0;
            }
            spStatuses.SetSelection(index);

            // The handler is attached only after the adapter and initial selection are set.
            spStatuses.ItemSelected += OnStatusSelected;
        }

        private void ShowViewsByStatus(string status)
        {
            // The photo area depends only on RequiresImage. The info and piece areas are mutually
            // exclusive, switched by whether the status is OTHER.
            photosContainer.Visibility = piece.RequiresImage.ToViewState();
            infoContainer.Visibility = (status == PieceState.OTHER).ToViewState();
            pieceContainer.Visibility = (status != PieceState.OTHER).ToViewState();
        }

        void OnStatusSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var selected = statuses[e.Position];
            // The piece is changed immediately, before any save, so the menu and views can react
            // to the new state.
            piece.State = selected;
            ivStatus.SetImageDrawable(selected.GetStatusImage(this));
            ShowViewsByStatus(selected);
            // This re-runs OnPrepareOptionsMenu, so the camera item follows RequiresImage.
            InvalidateOptionsMenu();
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            menu.FindItem(Resource.Id.image).SetVisible(piece.RequiresImage);
            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.image)
            {
                // When no camera app exists or maxImages photos are already loaded, the tap is
                // silently ignored.
                if (IsCameraAvailable && NumOfPics < maxImages)
                {
                    CameraHelpers.TakeAPicture(this);
                }
            }
            else if (item.ItemId == Resource.Id.save)
            {
                SaveItem();
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The request code is not checked; any OK result is taken to be the capture written to
            // CameraHelpers._file.
            if (resultCode == Result.Ok)
            {
                Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                global::Android.Net.Uri contentUri = global::Android.Net.Uri.FromFile(CameraHelpers._file);
                mediaScanIntent.SetData(contentUri);
                // The media-scan broadcast makes the new file visible to the system media store.
                this.SendBroadcast(mediaScanIntent);

                var imageLoader = ImageLoader.Instance;
                var fileName = CameraHelpers._file.Path;
                if (fileName.StartsWith("/"))
                {
                    fileName = "file://" + fileName;
                }
                else
                {
                    fileName = "file:///" + fileName;
                }

                // Resizing happens before loading, so the loader reads the already downsized file.
                ResizeAndSave(CameraHelpers._file);
                imageLoader.LoadImage(fileName, this);
            }
        }

        public override void OnBackPressed()
        {
            // Back navigation goes through SaveItem, which saves and then pops, instead of the
            // default behavior.
            SaveItem();
        }

        private void ClearPictures()
        {
            Pictures.Clear();
            PicturesUri.Clear();
            NumOfPics = 0;
            HidePictures();
        }

        /// <summary>
        /// The state is read from the spinner rather than from piece.State. The text fields are
        /// copied only for an unlabeled (OTHER) piece.
        /// </summary>
        private void SaveItem(bool goBack = true)
        {
            piece.State = (string)spStatuses.SelectedItem;
            if (piece.State == PieceState.OTHER)
            {
                piece.Dns = etDuns.Text;
                piece.PackingSlip = etPackingSlip.Text;
                piece.Part = etPart.Text;
                piece.OtherRef = etOtherRef.Text;
            }

            if (piece.RequiresImage)
            {
                // The piece receives the PicturesUri list reference itself, not a copy.
                piece.ImagePaths = PicturesUri;
            }
			
            transaction.IsDirty = true;
            if (goBack)
            {
                // OnSaveInstanceState passes false, so saving state does not navigate away.
                Pop();
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            SaveItem(false);
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Exported so a layout onClick attribute can call it. The view's Tag holds a 1-based
        /// position: tag "2" removes index 1 from both lists after the user confirms.
        /// </summary>
        [Java.Interop.Export("RemovePicture")]
        public void RemovePicture(View view)
        {
            ConfirmAction(() =>
            {
                var index = int.Parse(view.Tag.ToString()) - 1;
                Pictures.RemoveAt(index);
                PicturesUri.RemoveAt(index);
                NumOfPics--;
                // The thumbnails are hidden and redrawn so the remaining pictures shift into the
                // freed slot.
                HidePictures();
                DisplayPictures();
            }, GetString(Resource.String.remove_image));
        }

        public void OnLoadingCancelled(string imageUri, View view)
        {

        }

        public void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage)
        {
            // Each loaded image is forced into a PictureSize square without keeping its aspect
            // ratio, and the full-size original is recycled.
            var resizedImage = CreateScaledBitmap(loadedImage, PictureSize, PictureSize, true);
            loadedImage.Recycle();
            Pictures.Add(resizedImage);
            PicturesUri.Add(imageUri);
            NumOfPics++;
            DisplayPictures();
        }


        void ResizeAndSave(Java.IO.File file)
        {
            try
            {
                // The file is overwritten in place, since FileMode.Create truncates it, at JPEG
                // quality 100. Any exception is only logged, leaving the file as it was or partly
                // written.
                if (CameraHelpers.IsResizeNeeded(file.Path, (int)MAX_IMAGE_WIDTH, (int)MAX_IMAGE_HEIGHT))
                {
                    var bitmap = CameraHelpers.LoadAndResizeBitmap(file.Path, (int)MAX_IMAGE_WIDTH, (int)MAX_IMAGE_HEIGHT);
                    var stream = new System.IO.FileStream(file.Path, System.IO.FileMode.Create);
                    bitmap.Compress(CompressFormat.Jpeg, 100, stream);
                    stream.Flush();
                    stream.Close();
                    bitmap.Recycle();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("RESIZE_AND_SAVE: {0}", ex.Message);
            }
        }

        public Bitmap ScaleDownIfNeeded(Bitmap realImage)
        {
            if (realImage.Width > MAX_IMAGE_WIDTH || realImage.Height > MAX_IMAGE_HEIGHT)
            {
                // The smaller ratio keeps the aspect ratio while fitting both bounds. For
                // 4000x3000, min(0.48, 0.36) = 0.36 gives 1440x1080.
                float ratio = Math.Min(
                        MAX_IMAGE_WIDTH / realImage.Width,
                        MAX_IMAGE_HEIGHT / realImage.Height);
                int width = (int)Math.Round(ratio * realImage.Width);
                int height = (int)Math.Round(ratio * realImage.Height);
                return CreateScaledBitmap(realImage, width, height, true);
            }

            return realImage;
        }

        public void OnLoadingFailed(string imageUri, View view, FailReason failReason)
        {
            // The failure cause is shown in a toast with a duration argument of 1000.
            BELLAVANReceiveSmartApp.Messages.ShowToast(failReason.Cause.Message, 1000);
        }

        public void OnLoadingStarted(string imageUri, View view)
        {
        }

        protected override void OnDestroy()
        {
            // Tears down the shared loader that LoadImages initialized.
            ImageLoader.Instance.Destroy();
            base.OnDestroy();
        }
    }
}
