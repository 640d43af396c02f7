namespace Fenriro.App.Controls
{
    /// <summary>
    /// How an image is scaled into its view; Uniform keeps the given width and the aspect ratio.
    /// </summary>
    public enum AspectEx
    {
        // the aspect ratio is maintained and none of the requested view is cut off. The space requested may not be completely filled.
        AspectFit,
        // The aspect ratio is maintained and space requested is entirely filled. Parts of the view might be cut off.
        AspectFill,
        // The image goes to the respective edges of the view, but with the aspect ratio possibly not maintained.
        Fill,
        // Maintains the aspect ratio and the given width, as opposed to AspectFit which fits the entire view into the given available space
        Uniform,
        // Just display image as is, regardless of view size or shape.
        None,


    }
}
