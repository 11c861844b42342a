/*
 * Numeric up/down toolbar component whose constructor records the bounds, step, wrapping flag,
 * precision, display format, scaling factor and the transaction manager to use. All of these are
 * read-only after construction except MaximumValue, which derived types may reset.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;


namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

public class NumUpDownDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
{
    /// <summary>
    /// With the default format "{0}", the value is shown as is, and the default factor of 1 leaves
    /// it unscaled. No check here ensures that minimum is not greater than maximum.
    /// </summary>
    public NumUpDownDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string tooltipText,
                                                      decimal minimum, decimal maximum, double increment, bool valueWraps, int precision, ITransactionManager transactionManager, 
                                                      string stringFormat = "{0}", int factor = 1) :
        base(sourceObject, bindingPath, canEditPath, tooltipText)
    {
        MinimumValue = minimum;
        MaximumValue = maximum;
        Increment = increment;
        ValueWraps = valueWraps;
        StringFormat = stringFormat;
        Precision = precision;
        Factor = factor;
        TransactionManager = transactionManager;
    }

    public decimal MinimumValue { get; }

    /// <summary>
    /// The protected setter lets a subclass move the upper bound after construction, and nothing
    /// here keeps it at or above MinimumValue.
    /// </summary>
    public decimal MaximumValue { get; protected set; }

    public double Increment { get; }

    public bool ValueWraps { get; }

    public string StringFormat { get; }

    public int Precision { get; }

    public int Factor { get; }

    public ITransactionManager TransactionManager { get; }
}
