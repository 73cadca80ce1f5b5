/*
 * Lists four view element kinds: Overlay, View, Action and Pong.
 */
namespace IXVEVO.WebServices.OptIn.GUI
{
    public enum ViewElementType
    {
        Overlay,
        View,
        Action,
        Pong
    }
}
