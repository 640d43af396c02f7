/*
 * Extends the Forms image with an extra aspect mode that also drives sizing, plus optional maximum
 * width and height. Setting AspectEx copies the matching Aspect value onto the image. When layout
 * calls OnSizeRequest, it reads the image's natural size and resizes it by the chosen mode against
 * the given constraints. It then shrinks the result evenly so that neither maximum is passed.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Fenriro.App.Controls
{
    public class ImageEx : Image
    {
        /// <summary>
        /// Defaults to AspectFit, and each change runs OnAspectExPropertyChanged to keep the base
        /// Aspect in step.
        /// </summary>
        public static readonly BindableProperty AspectExProperty = BindableProperty.Create<ImageEx, AspectEx>(p => p.AspectEx, AspectEx.AspectFit, propertyChanged: OnAspectExPropertyChanged);

        private static void OnAspectExPropertyChanged(BindableObject bindable, AspectEx oldValue, AspectEx newValue)
        {
            Aspect newAspect;
            // Maps by member name: a value whose name also exists in Aspect is copied over, while
            // any other name leaves Aspect unchanged and only shapes OnSizeRequest.
            if (Enum.TryParse(newValue.ToString(), out newAspect))
                (bindable as ImageEx).Aspect = newAspect;
        }

        public AspectEx AspectEx
        {
            get { return (AspectEx)GetValue(AspectExProperty); }
            set { SetValue(AspectExProperty, value); }
        }

        /// <summary>
        /// Null means no limit. Both limits are applied in OnSizeRequest after the aspect mode has
        /// set the size.
        /// </summary>
        public static readonly BindableProperty MaximumWidthRequestProperty = BindableProperty.Create("MaximumWidthRequest", typeof(int?), typeof(ImageEx), null);

        public int? MaximumWidthRequest
        {
            get { return (int?)GetValue(MaximumWidthRequestProperty); }
            set { SetValue(MaximumWidthRequestProperty, value); }
        }

        public static readonly BindableProperty MaximumHeightRequestProperty = BindableProperty.Create("MaximumHeightRequest", typeof(int?), typeof(ImageEx), null);

        public int? MaximumHeightRequest
        {
            get { return (int?)GetValue(MaximumHeightRequestProperty); }
            set { SetValue(MaximumHeightRequestProperty, value); }
        }

        protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
        {
            // Asks with no limits, so the result is the image's natural size, which each branch
            // below uses for its ratio.
            var sizeRequest = base.OnSizeRequest(double.PositiveInfinity, double.PositiveInfinity);

            double scaleWidth = 1, scaleHeight = 1;

            switch (AspectEx)
            {
                case AspectEx.Uniform:
                    {
                        // Sizes under one unit give no usable ratio, so the natural request is
                        // returned as is and the maximum limits are skipped too.
                        if (sizeRequest.Request.IsZero || sizeRequest.Request.Height < 1 || sizeRequest.Request.Width < 1)
                            return sizeRequest;

                        if (double.IsInfinity(heightConstraint))
                        {
                            if (double.IsInfinity(widthConstraint))
                            {
                                widthConstraint = sizeRequest.Request.Width;
                                heightConstraint = sizeRequest.Request.Height;
                            }
                            else
                            {
                                // Only width is bounded, so height follows the ratio: a 200x100
                                // image at width 300 gives 300x150.
                                heightConstraint = (widthConstraint * sizeRequest.Request.Height) / sizeRequest.Request.Width;
                            }
                        }
                        else if (double.IsInfinity(widthConstraint))
                        {
                            // Only height is bounded, so width follows the ratio: a 200x100 image
                            // at height 50 gives 100x50.
                            widthConstraint = (heightConstraint * sizeRequest.Request.Width) / sizeRequest.Request.Height;
                        }
                        else
                        {
                            // Keeps the given width, as the mode says, even where the height then
                            // exceeds its side: a 200x100 image in 400x100 gives 400x200.
                            var scale = widthConstraint / sizeRequest.Request.Width;

                            widthConstraint = sizeRequest.Request.Width * scale;
                            heightConstraint = sizeRequest.Request.Height * scale;
                        }

                        sizeRequest = new SizeRequest(new Size(widthConstraint, heightConstraint));
                        break;
                    }
                case AspectEx.None:
                    {
                        // Mode None requests the natural size, so the image shows as is.
                        sizeRequest = new SizeRequest(new Size(sizeRequest.Request.Width, sizeRequest.Request.Height));
                        break;
                    }

            }

            // Any other mode keeps the natural size from above. Each limit gives a factor below
            // one only when its side exceeds it.
            if (MaximumHeightRequest != null && sizeRequest.Request.Height > MaximumHeightRequest)
            {
                scaleHeight = MaximumHeightRequest.Value / sizeRequest.Request.Height;
            }

            if (MaximumWidthRequest != null && sizeRequest.Request.Width > MaximumWidthRequest)
            {
                scaleWidth = MaximumWidthRequest.Value / sizeRequest.Request.Width;
            }

            if (scaleHeight != 1 || scaleWidth != 1)
            {
                // The smaller factor meets both limits and scales both sides alike, which keeps
                // the ratio: 400x200 with both limits at 100 gives factors 0.25 and 0.5, so
                // 100x50.
                var scale = Math.Min(scaleHeight, scaleWidth);
                sizeRequest = new SizeRequest(new Size(sizeRequest.Request.Width * scale, sizeRequest.Request.Height * scale));
            }

            return sizeRequest;
        }
    }
}
