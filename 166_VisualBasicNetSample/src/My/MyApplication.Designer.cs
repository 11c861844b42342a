#pragma warning disable
namespace Visual_Basic.Net_Sample.My
{
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    class MyApplication : Microsoft.VisualBasic.ApplicationServices.ConsoleApplicationBase
    {
    }
}
