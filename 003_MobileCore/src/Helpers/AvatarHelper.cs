/*
 * Gets a photo from the front camera or the gallery through the platform media picker and stores
 * its bytes and a rotation flag in a ResizeImage. It then crops and resizes those bytes through a
 * helper taken from DependencyService and uploads the result as the avatar. Callers should chain
 * TakePhoto, CropImage and SetNewAvatar in that order, passing each result to the next.
 */
using System;
using System.IO;
using Mobile.Core.Helpers.Interfaces;
using Mobile.Core.Models.Images;
using System.Threading.Tasks;
using Mobile.Core.Resources;
using Mobile.Core.Services;
using Mobile.Core.Services.Media;
using Xamarin.Forms;

namespace Mobile.Core.Helpers
{
	class AvatarHelper
	{
		private static readonly IResizeImageHelper ResizeHelper = DependencyService.Get<IResizeImageHelper>();

		public static async Task<ResizeImage> TakePhoto(string action)
		{
			var service = DependencyService.Get<IMediaPicker>();
			var image = new MemoryStream();
			var resizeImage = new ResizeImage();

			if (service != null)
			{
				// Any action other than Labels.TakePhoto picks from the gallery instead.
				if (action == Labels.TakePhoto)
				{
					await service.TakePhotoAsync(new CameraMediaStorageOptions
					{
						DefaultCamera = CameraDevice.Front,
						MaxPixelDimension = 1024
					}).ContinueWith(t =>
					{
						// If the pick fails or is cancelled, the stream stays empty, so Bytes ends
						// up as an empty array.
						if (t.IsFaulted || t.IsCanceled) return;

						var mf = t.Result;

						mf.Source.CopyTo(image);

						// Rotation is flagged only for RightTop EXIF orientation when the height
						// is less than the width.
						if (mf.Exif.Orientation == ExifLib.ExifOrientation.RightTop && mf.Exif.Height < mf.Exif.Width)
						{
							resizeImage.NeedsRotate = true;
						}
						else
						{
							resizeImage.NeedsRotate = false;
						}

						mf.Dispose();
					});
				}
				else
				{
					await service.SelectPhotoAsync(new CameraMediaStorageOptions
					{
						MaxPixelDimension = 1024
					}).ContinueWith(t =>
					{
						if (t.IsFaulted || t.IsCanceled) return;

						var mf = t.Result;

						mf.Source.CopyTo(image);

						if (mf.Exif.Orientation == ExifLib.ExifOrientation.RightTop && mf.Exif.Height < mf.Exif.Width)
						{
							resizeImage.NeedsRotate = true;
						}
						else
						{
							resizeImage.NeedsRotate = false;
						}

						mf.Dispose();
					});
				}
			}

			resizeImage.Bytes = image.ToArray();
			image.Dispose();

			return resizeImage;
		}

		
		public static byte[] CropImage(ResizeImage imgSource, int width, int height)
		{
			return ResizeHelper.CropAndResizeImageBytes(imgSource.Bytes, width, height, imgSource.NeedsRotate);
		}


		public static async Task<bool> SetNewAvatar(byte[] croppedImage)
		{
			return await App.ExigoMobileApi.ImageService.SetAvatar(croppedImage);
		}
	}
}
