// Part of the AutoCAD stand-in: the base of everything the host can draw (the plug-in only imports the namespace).
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class Drawable : Autodesk.AutoCAD.Runtime.DisposableWrapper
    {
    }
}
