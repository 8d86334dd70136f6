/*
 * Checks that the display-text mapping, device names and resource lookups return the library's
 * table text, and that the image helpers find an image for each injection mode and can make one
 * colour of an image transparent. The shared mode list drives both the text round trip and the
 * image lookups.
 */
namespace TriPlusII.Common.Tests
{
    using System.Drawing;

    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class DisplayTextAndImageTests
    {
        /// <summary>
        /// Eight mode keys; each must map to display text and back to the same key, and each must
        /// have an image.
        /// </summary>
        private static readonly string[] InjectionModes =
        {
            "InjectionMode_Basic", "InjectionMode_Enrichment", "InjectionMode_Enrichment_Needle_Solvent_Wash",
            "InjectionMode_Internal_Standard_Double", "InjectionMode_Internal_Standard_Post",
            "InjectionMode_Needle_Solvent_Wash", "InjectionMode_Solvent_Flush_Double", "InjectionMode_Solvent_Flush_Post"
        };

        [Fact]
        public void InjectionModesAndDeviceNamesShowTheStringTablesText()
        {
            Assert.Equal("Basic", DataValueMappingUtility.DataToString("InjectionMode_Basic"));
            Assert.Equal("Solvent Flush Post", DataValueMappingUtility.DataToString("InjectionMode_Solvent_Flush_Post"));
            // A key with no table entry comes back unchanged.
            Assert.Equal("Other", DataValueMappingUtility.DataToString("Other"));
            foreach (string mode in InjectionModes)
            {
                // Key to text, then text back to key, must give the original key, so no two modes
                // may share the same display text.
                Assert.Equal(mode, DataValueMappingUtility.GetKeyOfString(DataValueMappingUtility.DataToString(mode)));
            }

            // Unknown display text gives an empty string, while ResourceUtility.GetString gives
            // null for an unknown key.
            Assert.Equal("", DataValueMappingUtility.GetKeyOfString("No such mode"));
            Assert.Equal("TriPlus 100", GenericUtilities.GetDeviceName(0));
            Assert.Equal("TriPlus 100 LS", GenericUtilities.GetDeviceName(2));
            Assert.Null(ResourceUtility.GetString("No_Such_Key"));
        }

        [Fact]
        public void EveryInjectionModeAndLeftArrowHasAnImageFromTheLibrarysResources()
        {
            foreach (string mode in InjectionModes)
            {
                Assert.NotNull(ImageUtility.GetImage(mode));
            }

            Assert.NotNull(ImageUtility.GetImage("LeftArrow", Color.White));
            Assert.Null(ImageUtility.GetImage("No_Such_Image"));
            // Expects nine images in the shared image list after the lookups above.
            Assert.Equal(9, ImageUtility.ImageList.Images.Count);

            Image image = ImageUtility.GetImageFromResource("LeftArrow", Color.White);
            Assert.Equal(new Size(16, 16), image.Size);
            Assert.Null(ImageUtility.GetImageFromResource("No_Such_Image", Color.White));

            Bitmap bitmap = new Bitmap(2, 1);
            bitmap.SetPixel(0, 0, Color.Red);
            bitmap.SetPixel(1, 0, Color.Blue);
            Image toChange = bitmap;
            // The assertions read the original bitmap, so the helper must change that same object:
            // the red pixel gets alpha 0 and the blue one keeps 255.
            ImageUtility.MakeTransparent(ref toChange, Color.Red);
            Assert.Equal(0, bitmap.GetPixel(0, 0).A);
            Assert.Equal(255, bitmap.GetPixel(1, 0).A);
        }
    }
}
