using System.Drawing;
using System.Windows.Forms;

namespace Brimerel.TriPlusII.Utilities
{
    /// <summary>
    /// Image List either for common using or for specifying to other UI controls
    /// </summary>
    public class ImageUtility
    {
        /// <summary>
        /// Guards only the lazy creation of the list, so concurrent first callers build it once.
        /// </summary>
        private static object m_lock = new object();
        static ImageList m_ImageList = null;
        /// <summary>
        /// image list to save all the injection icons
        /// </summary>
        public static ImageList ImageList
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                // The field is read again after the lock is released. Once created, it is never
                // reset to null.
                lock (m_lock)
                {
                    if (m_ImageList == null)
                    {
                        InitImageList();
                    }
                }
                return ImageUtility.m_ImageList;
            }
        }

        /// <summary>
        /// Make a bitmap transparent
        /// </summary>
        /// <param name="image"></param>
        /// <param name="color"></param>
        public static void MakeTransparent(ref Image image, Color color)
        {
            // Null and non-bitmap images fail this check and are left unchanged.
            if (image is Bitmap)
            {
                ((Bitmap)image).MakeTransparent(color);
            }
        }
        /// <summary>
        /// Get image in the static list. 
        /// </summary>
        /// <param name="id">image key in the image list</param>
        /// <returns></returns>
        public static Image GetImage(string id)
        {
            // Returns null when id is not one of the keys added in InitImageList.
            return ImageList.Images[id];
        }
        /// <summary>
        /// get image in the static list and make the image transparent with specified color.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="transparentColor"></param>
        /// <returns></returns>
        public static Image GetImage(string id, Color transparentColor)
        {
            Image image = ImageList.Images[id];
            // Null and non-bitmap images fail this check and are returned unchanged.
            if (image is Bitmap)
            {
                ((Bitmap)image).MakeTransparent(transparentColor);
            }
            return image;
        }


        /// <summary>
        /// Get image from resource string and make it transparent with specified color.
        /// </summary>
        /// <param name="id">resource key of an image</param>
        /// <param name="transparentColor">color to make transparent</param>
        /// <returns>Image</returns>
        public static Image GetImageFromResource(string id, Color transparentColor)
        {
            // A missing resource or a non-bitmap image is passed through without the transparency
            // step.
            Image image = ResourceUtility.GetImage(id);
            if (image is Bitmap)
            {
                ((Bitmap)image).MakeTransparent(transparentColor);
            }
            return image;
        }
        private static void InitImageList()
        {
            try
            {
                // The list is assigned before any image is added. If one add throws, the partly
                // filled list stays and is not rebuilt on later calls.
                m_ImageList = new ImageList();
                // These are the keys GetImage callers use. Each resource key adds "_Image", except
                // for LeftArrow.
                m_ImageList.Images.Add("InjectionMode_Basic", ResourceUtility.GetImage("InjectionMode_Basic_Image"));
                m_ImageList.Images.Add("InjectionMode_Internal_Standard_Post", ResourceUtility.GetImage("InjectionMode_Internal_Standard_Post_Image"));
                m_ImageList.Images.Add("InjectionMode_Internal_Standard_Double", ResourceUtility.GetImage("InjectionMode_Internal_Standard_Double_Image"));
                m_ImageList.Images.Add("InjectionMode_Needle_Solvent_Wash", ResourceUtility.GetImage("InjectionMode_Needle_Solvent_Wash_Image"));
                m_ImageList.Images.Add("InjectionMode_Solvent_Flush_Post", ResourceUtility.GetImage("InjectionMode_Solvent_Flush_Post_Image"));
                m_ImageList.Images.Add("InjectionMode_Solvent_Flush_Double", ResourceUtility.GetImage("InjectionMode_Solvent_Flush_Double_Image"));
                m_ImageList.Images.Add("InjectionMode_Enrichment", ResourceUtility.GetImage("InjectionMode_Enrichment_Image"));
                m_ImageList.Images.Add("InjectionMode_Enrichment_Needle_Solvent_Wash", ResourceUtility.GetImage("InjectionMode_Enrichment_Needle_Solvent_Wash_Image"));
                m_ImageList.Images.Add("LeftArrow", ResourceUtility.GetImage("LeftArrow"));
            }
            catch (System.Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }
    }
}
