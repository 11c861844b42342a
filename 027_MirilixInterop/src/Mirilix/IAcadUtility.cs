using System;
using System.Runtime.InteropServices;

namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {


            #region IAcadUtility
            /// <summary>
            /// Helper interface for command-line prompts and unit conversions. It has no base
            /// interface, so its vtable starts right after IDispatch. Its DISPIDs run consecutively
            /// from 1610743808 to 1610743837, one per member, and each must match the type library.
            /// </summary>
            [ComImport, Guid("F693DA67-0534-44D8-BDA3-E20C5FA32BA0"), TypeLibType(((short)(4160)))]
            public interface IAcadUtility
            {
                #region IAcadUtility Methods
                // No member listed, please check the documentation for specific information.
                [DispId(1610743808)]
                double AngleToReal(string Angle, AcAngleUnits Unit);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743809)]
                string AngleToString(double Angle, AcAngleUnits Unit, int precision);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743810)]
                double DistanceToReal(string Distance, AcUnits Unit);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743811)]
                string RealToString(double Value, AcUnits Unit, int precision);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743812)]
                object TranslateCoordinates(object Point, AcCoordinateSystem FromCoordSystem, AcCoordinateSystem ToCoordSystem, int Displacement, object OCSNormal);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743813)]
                void InitializeUserInput(int Bits, object KeyWordList);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743814)]
                int GetInteger(object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743815)]
                double GetReal(object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743816)]
                string GetInput();
                // No member listed, please check the documentation for specific information.
                [DispId(1610743817)]
                string GetKeyword(object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743818)]
                string GetString(int HasSpaces, object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743819)]
                double GetAngle(object Point, object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743820)]
                double AngleFromXAxis(object StartPoint, object EndPoint);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743821)]
                object GetCorner(object Point, object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743822)]
                double GetDistance(object Point, object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743823)]
                double GetOrientation(object Point, object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743824)]
                object GetPoint(object Point, object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743825)]
                object PolarPoint(object Point, double Angle, double Distance);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743826)]
                void CreateTypedArray(out object varArr, int Type, object[] inArgs);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743827)]
                void GetEntity(out object Object, out object PickedPoint, object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743828)]
                void Prompt(string Message);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743829)]
                void GetSubEntity(out object Object, out object PickedPoint, out object transMatrix, out object ContextData, object Prompt);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743830)]
                bool IsURL(string URL);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743831)]
                void GetRemoteFile(string URL, out string LocalFile, bool IgnoreCache);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743832)]
                void PutRemoteFile(string URL, string LocalFile);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743833)]
                bool IsRemoteFile(string LocalFile, out string URL);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743834)]
                bool LaunchBrowserDialog(out string SelectedURL, string DialogTitle, string OpenButtonCaption, string StartPageURL, string RegistryRootKey, bool OpenButtonAlwaysEnabled);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743835)]
                void SendModelessOperationStart(string Context);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743836)]
                void SendModelessOperationEnded(string Context);
                // No member listed, please check the documentation for specific information.
                [DispId(1610743837)]
                string GetObjectIdString(object Object, bool bHex);
                #endregion
            }
            #endregion
        }
    }
}
