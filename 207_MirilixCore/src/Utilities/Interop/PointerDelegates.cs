namespace Mirilix.Core.Utilities.Interop;

/// <summary>
/// Each delegate is its own type despite the shared signature, so one cannot be assigned to another
/// without wrapping.
/// </summary>
public delegate bool MousePointerDown(uint pPointerID);
public delegate bool MousePointerUp(uint pPointerID);
public delegate bool StylusPointerDown(uint pPointerID);
public delegate bool StylusPointerUp(uint pPointerID);
public delegate bool TouchPointerDown(uint pPointerID);
public delegate bool TouchPointerUp(uint pPointerID);
public delegate bool ProcessMousePointerFrames(uint pPointerID);
public delegate bool ProcessStylusPointerFrames(uint pPointerID);
public delegate bool ProcessTouchPointerFrames(uint pPointerID);
