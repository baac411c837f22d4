// Stand-in for the ControlFreak2 touch-input library, reading the engine stand-in's keyboard and axes. This file: the ControlFreak2.Demos namespace.
namespace ControlFreak2.Demos
{
    /// <summary>The library's demo namespace: FPSInput imports it and uses nothing from it.</summary>
    internal static class DemosNamespace { }
}
