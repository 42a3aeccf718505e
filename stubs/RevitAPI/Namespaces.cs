// Stand-in for the Revit API (not Autodesk's RevitAPI.dll). This file: the namespaces the add-in's
// files only import and use nothing from. A namespace exists in an assembly only through a type, so
// each holds one internal marker type and nothing else.
namespace Autodesk.Revit.DB.Settings { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.ExtensibleStorage { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Electrical { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Analysis { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Architecture { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Structure { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Lighting { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Visual { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.DirectContext3D { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.UI.Events { internal static class NamespaceMarker { } }
