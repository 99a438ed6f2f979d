// Stand-ins for outside code the scripts call: the NativeShare plugin (logs what would be shared),
// ProGrids' Axis and SnapUnit enums, and PostProcessing's GraphicsUtils.Destroy.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}

namespace ProGrids
{
    public enum Axis { None, X, Y, Z, NegX, NegY, NegZ }
    public enum SnapUnit { Meter, Centimeter, Millimeter, Inch, Foot, Yard, Parsec }
}

public static class NativeShare
{
    /// <summary>No share sheet here: the message is logged.</summary>
    public static void Share(string body, string subject, string imagePath, string url) => UnityEngine.Debug.Log("Share: " + body);
}
