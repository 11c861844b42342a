using DradeZa.Actions;

namespace DradeZa;

/// <summary>
/// A destination and the scale it inherits from the view it is reached from.
/// </summary>
public delegate void HandlerDestinationFloat(Destination pDestination, float pInheritedScale);
