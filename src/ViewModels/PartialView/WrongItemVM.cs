/*
 * Backs a screen for reporting a product missing from the database, exposing heading, description,
 * photo and visibility state through properties that raise change notifications. CameraCommand
 * blocks overlapping runs with IsBusyTask and calls ManageImageUpload, which takes a photo, shows
 * it, switches the camera and retake buttons and stores the photo as Base64 in EncBase64Image.
 * CMDPopPage returns to the scanner view by replacing the main page. Errors on both paths are
 * passed to Utility.GlobalError rather than rethrown.
 */
using CommunityToolkit.Maui.Core;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SOLNERIO.Utilities;
using SOLNERIO.Views;

namespace SOLNERIO.ViewModels.PartialView
{
    public class WrongItemVM : BaseViewModel
    {
        /// <summary>
        /// Receives the captured file's path, which is assigned as a string and converted
        /// implicitly to an image source.
        /// </summary>
        private ImageSource profileImagePath;
        public ImageSource ProfileImagePath
        {
            get { return profileImagePath; }
            set
            {
                profileImagePath = value;
                OnPropertyChanged("ProfileImagePath");
            }
        }

        private ImageSource profilePic;
        public ImageSource ProfilePic
        {
            get { return profilePic; }
            set
            {
                profilePic = value;
                OnPropertyChanged("ProfilePic");
            }
        }

        private bool isCameraVisible;
        public bool IsCameraVisible
        {
            get { return isCameraVisible; }
            set
            {
                isCameraVisible = value;
                OnPropertyChanged("IsCameraVisible");
            }
        }

        private bool isRetakeVisible;
        public bool IsRetakeVisible
        {
            get { return isRetakeVisible; }
            set
            {
                isRetakeVisible = value;
                OnPropertyChanged("IsRetakeVisible");
            }
        }

        /// <summary>
        /// Holds the whole photo as Base64, which has four characters for every three bytes, so a
        /// 30,000-byte JPEG becomes a 40,000-character string.
        /// </summary>
        private string encBase64Image;
        public string EncBase64Image
        {
            get { return encBase64Image; }
            set
            {
                encBase64Image = value;
                OnPropertyChanged("EncBase64Image");
            }
        }

        private string wrongSkuCode;
        public string WrongSkuCode
        {
            get
            {
                return wrongSkuCode;
            }
            set
            {
                wrongSkuCode = value;
                OnPropertyChanged("WrongSkuCode");
            }
        }

        private string wrongProductHeading;
        public string WrongProductHeading
        {
            get { return wrongProductHeading; }
            set
            {
                wrongProductHeading = value;
                OnPropertyChanged("WrongProductHeading");
            }
        }

        private string wrongProductDescription;
        public string WrongProductDescription
        {
            get { return wrongProductDescription; }
            set
            {
                wrongProductDescription = value;
                OnPropertyChanged("WrongProductDescription");
            }
        }

        /// <summary>
        /// Starts with the camera button shown, retake hidden and the default missing-product text.
        /// </summary>
        public WrongItemVM()
        {
            IsCameraVisible = true;
            IsRetakeVisible = false;
            WrongProductHeading = "Product Missing";
            WrongProductDescription = "We seems to be missing this product from our database.";
        }

        public async Task ManageImageUpload()
        {
            Stream stream;
            try
            {
                // Without a usable camera the user gets an alert and nothing else changes.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await Application.Current.MainPage.DisplayAlert("No Camera", ":(No camera avaialble.", "OK").ConfigureAwait(true);
                    return;
                }

                // The photo is resized so its larger side is at most 500 pixels, compressed at
                // quality 40 and not saved to the album.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    Directory = "Selnoto_Picture",
                    Name = "Missing_Product.jpg",
                    SaveToAlbum = false,
                    CompressionQuality = 40,
                    CustomPhotoSize = 35,
                    MaxWidthHeight = 500,

                }).ConfigureAwait(true);
                // A null file means no photo was taken, so the earlier picture, flags and Base64
                // text are kept.
                if (file == null)
                    return;

                ProfileImagePath = file.Path;
                // The factory opens a new stream each time the image is loaded, so the view does
                // not share the stream read further down.
                ProfilePic = ImageSource.FromStream(() => { return file.GetStream(); });

                // When a picture is set, retake replaces the camera button; otherwise the camera
                // stays offered.
                if ((ProfilePic != null))
                {
                    IsCameraVisible = false;
                    IsRetakeVisible = true;
                }
                else
                {
                    IsCameraVisible = true;
                    IsRetakeVisible = false;
                }
                stream = file.GetStream();
                // The buffer is sized to the stream's length and filled by one read before
                // encoding.
                byte[] voiceVHFData = new byte[stream.Length];
                await stream.ReadAsync(voiceVHFData, 0, (int)stream.Length);
                EncBase64Image = Convert.ToBase64String(voiceVHFData);
            }
            catch (Exception ex)
            {
                // Errors here are logged and swallowed, so any properties already set by this
                // point keep their new values.
                Utility.GlobalError(ex, "SuccessfulScanResultVM", "ManageImageUpload");
            }
        }

        /// <summary>
        /// The getter builds a new Command on every access. IsBusyTask makes a second tap return at
        /// once while a capture runs, and finally clears it on every path.
        /// </summary>
        public Command CameraCommand => new Command(async () =>
        {
            if (IsBusyTask)
                return;
            IsBusyTask = true;
            try
            {

                await ManageImageUpload();
            }
            catch (Exception ex)
            {
                IsBusyTask = false;
                Utility.GlobalError(ex, "SuccessfulScanResultVM", "CameraCommand");
            }
            finally
            {
                IsBusyTask = false;
            }
        });

        private Command cMDPopPage;
        /// <summary>
        /// Created on first access and cached in the field, so later reads return the same Command.
        /// </summary>
        public Command CMDPopPage => cMDPopPage ?? (cMDPopPage = new Command(() =>
        {
            try
            {
                // Swaps the application's root page instead of popping a navigation stack.
                Application.Current.MainPage = new DashboatdScannerView();
            }
            catch (Exception ex)
            {
                Utility.GlobalError(ex, "WrongItemVM", "CMDPopPage");
            }
        }));
    }
}
