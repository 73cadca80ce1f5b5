/*
 * Describes one view element by its name, element type, source type and an attached action to
 * invoke.
 */
using System;

namespace IXVEVO.WebServices.OptIn.GUI
{
    public class ViewElementInfo
    {
        public string Name { get; set; }
        public ViewElementType ElementType { get; set; }
        public Type SourceType { get; set; }
        public Action Action { get; set; }
    }
}
