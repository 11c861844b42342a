/*
 * Row model for a list of sheets: it holds a sheet's Revit id, name, number and type name, and
 * whether it can be linked to a BIM view. DisplayName attributes supply the column headers when
 * the row is bound to a grid.
 */
using Autodesk.Revit.DB;
using Brirario.DomainModels.Model;
using System;
using System.ComponentModel;

namespace CalvoNia.Sheet
{
    public class Sheet
    {
        public ElementId Id { get; set; }

        public string SheetName { get; set; }

        public string SheetNumber { get; set; }


        public string Title
        {
            get
            {
                return SheetNumber + " - " + SheetName;
            }
        }

        [DisplayName("Type")]
        public string SheetType { get; set; }

        [DisplayName("Connect to BIM")]
        public bool WillBeConnectedToBIM { get; set; }

        [DisplayName("Connect to BIM")]
        public string WillBeConnectedToBIMYesNo { get; set; }

        [DisplayName("Drawing to connect")]
        public string ConnectedDrawingLabel { get; set; }

        /// <summary>
        /// SheetType is stored as the enum member's name, which is null for an undefined value. The
        /// Yes/No text is computed only here, so setting WillBeConnectedToBIM later leaves it
        /// unchanged.
        /// </summary>
        public Sheet(ElementId id, string sheetName, string sheetNumber, Brirario.DomainModels.Model.SheetType sheetType, bool willBeConnectedToBim, string connectedDrawingLabel = "")
        {
            Id = id;
            SheetName = sheetName;
            SheetNumber = sheetNumber;
            SheetType = Enum.GetName(typeof(Brirario.DomainModels.Model.SheetType), sheetType);
            WillBeConnectedToBIM = willBeConnectedToBim;
            WillBeConnectedToBIMYesNo = WillBeConnectedToBIM ? "Yes" : "No";
            ConnectedDrawingLabel = connectedDrawingLabel;
        }
    }
}
