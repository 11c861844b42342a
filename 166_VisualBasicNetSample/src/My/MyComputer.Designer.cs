#pragma warning disable
namespace Visual_Basic.Net_Sample.My
{
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    class MyComputer : Microsoft.VisualBasic.Devices.Computer
    {
        [System.Diagnostics.DebuggerHidden]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public MyComputer()
        {
        }
    }
}
