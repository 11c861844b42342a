namespace Mirilix.Core.Utilities.IO;
/// <summary>
/// Members are numbered implicitly from 0, so new folders go at the end to keep existing numbers
/// unchanged.
/// </summary>
public enum BBFolders
{
    ApplicationData = 0,     //Usually \Users\username\AppData\Roaming			"%USERPROFILE%\AppData\Roaming"
    LocalApplicationData,   //Usually \Users\<Username>\AppData\Local			"%LOCALAPPDATA%"
    CommonApplicationData,  //Usually ProgramData								"%ALLUSERSPROFILE%"
    Desktop,
    Fonts,
    MyDocuments,
    MyPictures,
    BBUserData,
    BBProgramData,
    LocalApplicationDataMirilixRevuVersion,
    RevuCommon,             //"Mirilix Software\Revu" under the user's roaming application data, shared by every version
    AppSupport,             //the product's own folder for a plug-in's support data, under the user's roaming application data
}
