/*
 * Builds the instruction carousel. Layout calls BindImage, which uses a static cache in AppImage
 * and fills it through GetInstructionsImages only when the cache is null or empty, then wraps each
 * cached image in an Image view. GetInstructionsImages asks AccountManager for the instruction
 * records and turns each base64 string into an ImageSource. IsLoading is true for the whole of
 * Layout so a view can show progress. SkipInstructionCommand pops the current page off the main
 * page's navigation stack.
 */
using CarouselView.FormsPlugin.Abstractions;
using MvvmHelpers;
using DalneDor.Common;
using DalneDor.Models;
using DalneDor.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class AppInstructionViewModel : BaseViewModel
    {
        /// <summary>
        /// Reassigned on every loop pass in GetInstructionsImages; each record keeps its own
        /// ImageSource, so this field only holds the last one built.
        /// </summary>
        ImageSource image;
        AppInstructionModel appInstructionModel;
        private ObservableRangeCollection<View> _myItemsSource;
        private bool isLoading;

        public async Task<ObservableRangeCollection<View>> BindImage()
        {
            // An empty cache counts as unloaded, so if the service returned zero records last
            // time, the fetch is repeated on the next call.
            if (AppImage.AppInstructionsImages == null || AppImage.AppInstructionsImages.Count == 0)
            {
                AppImage.AppInstructionsImages = new List<AppInstructionModel>();
                AppImage.AppInstructionsImages = await GetInstructionsImages();
            }

            // A fresh collection is created on each call, so the view count always equals the
            // cached record count: 4 cached records give 4 Image views.
            MyItemsSource = new ObservableRangeCollection<View>();
            foreach (var item in AppImage.AppInstructionsImages)
            {
                MyItemsSource.Add(new Xamarin.Forms.Image
                {
                    Source = item.Image,
                    WidthRequest = 300,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFit
                });
            }

            return MyItemsSource;
        }
        /// <summary>
        /// On any exception the error is logged and the records converted before it are still
        /// returned, so a failure on the third of five items yields a list of two.
        /// </summary>
        public async Task<List<AppInstructionModel>> GetInstructionsImages()
        {
            AccountManager accountManager = new AccountManager();
            List<AppInstructionModel> appInstructionsImages = new List<AppInstructionModel>();
            try
            {
                foreach (AppInstructionService item in (await accountManager.GetAppInstructionImage()))
                {
                    // The factory runs each time the image is loaded and decodes the base64 into a
                    // new stream, so the source can be read more than once. Since C# 5 each
                    // foreach iteration has its own item variable, so each lambda decodes its own
                    // record.
                    image = ImageSource.FromStream(
                        () => new MemoryStream(Convert.FromBase64String(item.ImageSource))
                        );

                    appInstructionsImages.Add(new AppInstructionModel
                    {
                        ImageId = item.ImageId,
                        Image = image,
                        InstructionImage = item.ImageSource
                    });
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            return appInstructionsImages;
        }

        public Command SkipInstructionCommand
        {
            get
            {
                // A new Command is built on every read of this property.
                return new Command(async () => await Application.Current.MainPage.Navigation.PopAsync());
            }
        }

        public AppInstructionModel AppInstructionModel
        {
            get { return appInstructionModel; }
            set
            {
                if (Equals(appInstructionModel, value))
                    return;

                appInstructionModel = value;
                OnPropertyChanged(nameof(AppInstructionModel));
                OnPropertyChanged("InstructionImage");
            }
        }

        public ObservableRangeCollection<View> MyItemsSource
        {
            set
            {
                if (Equals(_myItemsSource, value))
                    return;
                _myItemsSource = value;
                OnPropertyChanged(nameof(MyItemsSource));
            }
            get
            {
                return _myItemsSource;
            }
        }
       
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if (isLoading == value)
                    return;
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        /// <summary>
        /// Returns null when BindImage throws, because the exception is logged and carouselView
        /// keeps its initial value; IsLoading is reset to false in both cases.
        /// </summary>
        public async Task<CarouselViewControl> Layout()
        {
            CarouselViewControl carouselView = null;
            this.IsLoading = true;
            try
            {

                var collection = await BindImage();
                carouselView = new CarouselViewControl
                {
                    ItemsSource = collection,
                    ShowIndicators = true,
                    IndicatorsShape = IndicatorsShape.Square,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            this.IsLoading = false;
            return carouselView;
        }
    }
}
