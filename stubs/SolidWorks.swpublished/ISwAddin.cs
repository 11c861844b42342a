// Stand-in for the SolidWorks add-in interface ISwAddin (swpublished type library, namespace
// Mirilix.Interop.swpublished), which the host stands for: it creates the add-in class and calls
// ConnectToSW with itself and the add-in's cookie on load, DisconnectFromSW on unload. Only the
// two members the product's add-in (079's PushbuttonPlusBase) implements; no Guid or COM
// attribute of the host's is written here.
namespace Mirilix.Interop.swpublished
{
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);

        bool DisconnectFromSW();
    }
}
