namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        /// <summary>
        /// No ad was shown, and the user should not be rewarded.
        /// </summary>
        Failed,
        /// <summary>
        /// Used in V1 and V2 ads - If it is a status/announcement ad, then this means either info overlay appeared, or it was interrupted (you should be able to tell which).
        /// If it is any other type of advertisement, it indicates the user skipped the ad by pressing the close button.
        /// </summary>
        Skipped,
        /// <summary>
        /// When received, it means the ad was successfully played over the entire duration requested, and the user should be rewarded.
        /// </summary>
        Finished
    }
}

namespace UnityEngine.Advertisements
{
    public enum ImageOrientation
    {
        Landscape, Portrait
    }
    public enum ImageType
    {
        Frame,
        Base,
        Close,
        CloseActiveArea
    }
    public enum ImageURLType
    {
        Local, Remote
    }
}
