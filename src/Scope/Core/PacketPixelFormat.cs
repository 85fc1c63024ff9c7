namespace Scope.Core
{
  public enum PacketPixelFormat
  {
    /// <summary>
    /// The values are explicit and sent with packets, so they must not be renumbered.
    /// </summary>
    UNKNOWN_FORMAT     = 0x00,
    RGB565             = 0x01,
    RGB888             = 0x02,
    YUV_NV12           = 0x08,
    YUV_NV21           = 0x09,
    /// <summary>
    /// Planar layout: for a 4x2 frame this is 8 luma bytes, then 2 U bytes, then 2 V bytes.
    /// </summary>
    YUV_420_WIKI       = 0x0B, // WxH luma followed by (W/2)x(H/2) U then V
    /// <summary>
    /// Two pixels share each U and V pair, so a 4x2 frame takes 16 bytes.
    /// </summary>
    YUY2               = 0x0C, // Y0 U0 Y1 V0  Pixel0 is 0 and Pixel1 is 1.  result is really Y U Y V
    ARGB32             = 0x0D,
    RGBA8888           = 0x10,
    BGR888             = 0x20,
    BGRA               = 0x40
  }
}
