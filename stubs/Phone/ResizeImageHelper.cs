// Stands in for the phone's image library (IResizeImageHelper): there is no graphics library here, so
// the picture is handed back as it came, neither cropped, resized nor turned.
using Mobile.Core.Helpers.Interfaces;

namespace Phone
{
    public class ResizeImageHelper : IResizeImageHelper
    {
        public byte[] CropAndResizeImageBytes(byte[] byteArray, float width, float height, bool needsRotate) => byteArray;
    }
}
