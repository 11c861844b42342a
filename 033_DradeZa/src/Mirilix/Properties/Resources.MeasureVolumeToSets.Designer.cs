namespace Mirilix.Properties {
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_volume {
            get {
                object obj = ResourceManager.GetObject("measure_volume", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_volume_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_volume_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] MergePixelShader9 {
            get {
                object obj = ResourceManager.GetObject("MergePixelShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] MergeVertexShader9 {
            get {
                object obj = ResourceManager.GetObject("MergeVertexShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDOutlineGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDOutlineGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDPixelShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDPixelShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDPixelShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNDPixelShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDPointGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDPointGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDSGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDSGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDSOutlineGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDSOutlineGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDSPixelShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDSPixelShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDSPixelShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNDSPixelShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDSPointGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDSPointGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDSVertexShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDSVertexShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDSVertexShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNDSVertexShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDVertexShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNDVertexShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNDVertexShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNDVertexShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNOutlineGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNOutlineGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNPixelShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNPixelShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNPixelShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNPixelShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNPointGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNPointGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDOutlineGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDOutlineGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDPixelShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDPixelShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDPixelShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDPixelShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDPointGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDPointGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDSGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDSGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDSOutlineGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDSOutlineGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDSPixelShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDSPixelShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDSPixelShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDSPixelShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDSPointGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDSPointGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDSVertexShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDSVertexShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDSVertexShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDSVertexShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDVertexShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDVertexShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTDVertexShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNTDVertexShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTOutlineGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTOutlineGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTPixelShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTPixelShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTPixelShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNTPixelShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTPointGeometryShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTPointGeometryShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTVertexShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNTVertexShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNTVertexShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNTVertexShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNVertexShader {
            get {
                object obj = ResourceManager.GetObject("ModelPNVertexShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] ModelPNVertexShader9 {
            get {
                object obj = ResourceManager.GetObject("ModelPNVertexShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must have a 3D view open to use this tool..
        /// </summary>
        public static string Msg3DView {
            get {
                return ResourceManager.GetString("Msg3DView", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Layer State.
        /// </summary>
        public static string MsgChangeLayerState {
            get {
                return ResourceManager.GetString("MsgChangeLayerState", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contents Diameter: {0}`2.
        /// </summary>
        public static string MsgContentsDiameter {
            get {
                return ResourceManager.GetString("MsgContentsDiameter", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide/Display Popup.
        /// </summary>
        public static string MsgDisplayPopup {
            get {
                return ResourceManager.GetString("MsgDisplayPopup", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide/Display 3D Text.
        /// </summary>
        public static string MsgDisplayText3D {
            get {
                return ResourceManager.GetString("MsgDisplayText3D", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide/Display Text Hyperlinks.
        /// </summary>
        public static string MsgDisplayTextHyperlink {
            get {
                return ResourceManager.GetString("MsgDisplayTextHyperlink", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is Read Only.
        /// </summary>
        public static string MsgIsReadOnly {
            get {
                return ResourceManager.GetString("MsgIsReadOnly", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layers.
        /// </summary>
        public static string MsgLayers {
            get {
                return ResourceManager.GetString("MsgLayers", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to markup.
        /// </summary>
        public static string MsgMarkup {
            get {
                return ResourceManager.GetString("MsgMarkup", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to open a file.
        /// </summary>
        public static string MsgOpenFile {
            get {
                return ResourceManager.GetString("MsgOpenFile", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page.
        /// </summary>
        public static string MsgPage {
            get {
                return ResourceManager.GetString("MsgPage", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page {0} of {1}.
        /// </summary>
        public static string MsgPageInDoc {
            get {
                return ResourceManager.GetString("MsgPageInDoc", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PDF is encrypted - password is required..
        /// </summary>
        public static string MsgPDFIsEncrypted {
            get {
                return ResourceManager.GetString("MsgPDFIsEncrypted", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Perimeter: {0}`3.
        /// </summary>
        public static string MsgPerimeter {
            get {
                return ResourceManager.GetString("MsgPerimeter", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete this.
        /// </summary>
        public static string MsgStrConfirmDelete {
            get {
                return ResourceManager.GetString("MsgStrConfirmDelete", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to makes some changes to the document, such as the addition of document metadata, which will cause the document to no longer be a valid PDF/A file. If the document needs to be PDF/A compliant, you must first unlock the PDF/A lock..
        /// </summary>
        public static string MsgStrPDFAUnlockMessage {
            get {
                return ResourceManager.GetString("MsgStrPDFAUnlockMessage", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter the password of the Digital ID: .
        /// </summary>
        public static string MsgStrPleaseEnterPasswordDigitalID {
            get {
                return ResourceManager.GetString("MsgStrPleaseEnterPasswordDigitalID", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Subject when set by {0}).
        /// </summary>
        public static string MsgSubject_SetBy_ {
            get {
                return ResourceManager.GetString("MsgSubject_SetBy_", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arc.
        /// </summary>
        public static string MsgSubjectArc {
            get {
                return ResourceManager.GetString("MsgSubjectArc", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Callout.
        /// </summary>
        public static string MsgSubjectCallout {
            get {
                return ResourceManager.GetString("MsgSubjectCallout", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circle.
        /// </summary>
        public static string MsgSubjectCircle {
            get {
                return ResourceManager.GetString("MsgSubjectCircle", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cloud.
        /// </summary>
        public static string MsgSubjectCloud {
            get {
                return ResourceManager.GetString("MsgSubjectCloud", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Count.
        /// </summary>
        public static string MsgSubjectCount {
            get {
                return ResourceManager.GetString("MsgSubjectCount", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cross Out.
        /// </summary>
        public static string MsgSubjectCrossOut {
            get {
                return ResourceManager.GetString("MsgSubjectCrossOut", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diameter.
        /// </summary>
        public static string MsgSubjectDiameterMeasurement {
            get {
                return ResourceManager.GetString("MsgSubjectDiameterMeasurement", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dimension.
        /// </summary>
        public static string MsgSubjectDimension {
            get {
                return ResourceManager.GetString("MsgSubjectDimension", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Attachment.
        /// </summary>
        public static string MsgSubjectFileAttachment {
            get {
                return ResourceManager.GetString("MsgSubjectFileAttachment", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flag.
        /// </summary>
        public static string MsgSubjectFlag {
            get {
                return ResourceManager.GetString("MsgSubjectFlag", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Box.
        /// </summary>
        public static string MsgSubjectFreeText {
            get {
                return ResourceManager.GetString("MsgSubjectFreeText", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string MsgSubjectGroup {
            get {
                return ResourceManager.GetString("MsgSubjectGroup", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight.
        /// </summary>
        public static string MsgSubjectHighlight {
            get {
                return ResourceManager.GetString("MsgSubjectHighlight", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image.
        /// </summary>
        public static string MsgSubjectImage {
            get {
                return ResourceManager.GetString("MsgSubjectImage", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserted Text.
        /// </summary>
        public static string MsgSubjectInsertedText {
            get {
                return ResourceManager.GetString("MsgSubjectInsertedText", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length.
        /// </summary>
        public static string MsgSubjectLengthMeasurement {
            get {
                return ResourceManager.GetString("MsgSubjectLengthMeasurement", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        public static string MsgSubjectLine {
            get {
                return ResourceManager.GetString("MsgSubjectLine", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Arrow.
        /// </summary>
        public static string MsgSubjectLineArror {
            get {
                return ResourceManager.GetString("MsgSubjectLineArror", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle.
        /// </summary>
        public static string MsgSubjectMeasureAngle {
            get {
                return ResourceManager.GetString("MsgSubjectMeasureAngle", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Area.
        /// </summary>
        public static string MsgSubjectMeasureArea {
            get {
                return ResourceManager.GetString("MsgSubjectMeasureArea", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Perimeter.
        /// </summary>
        public static string MsgSubjectMeasurePerimeter {
            get {
                return ResourceManager.GetString("MsgSubjectMeasurePerimeter", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radius.
        /// </summary>
        public static string MsgSubjectMeasureRadius {
            get {
                return ResourceManager.GetString("MsgSubjectMeasureRadius", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Volume.
        /// </summary>
        public static string MsgSubjectMeasureVolume {
            get {
                return ResourceManager.GetString("MsgSubjectMeasureVolume", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note.
        /// </summary>
        public static string MsgSubjectNote {
            get {
                return ResourceManager.GetString("MsgSubjectNote", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pen.
        /// </summary>
        public static string MsgSubjectPen {
            get {
                return ResourceManager.GetString("MsgSubjectPen", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polygon.
        /// </summary>
        public static string MsgSubjectPolygon {
            get {
                return ResourceManager.GetString("MsgSubjectPolygon", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polyline.
        /// </summary>
        public static string MsgSubjectPolyline {
            get {
                return ResourceManager.GetString("MsgSubjectPolyline", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Re.
        /// </summary>
        public static string MsgSubjectRe {
            get {
                return ResourceManager.GetString("MsgSubjectRe", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rectangle.
        /// </summary>
        public static string MsgSubjectRectangle {
            get {
                return ResourceManager.GetString("MsgSubjectRectangle", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Redact.
        /// </summary>
        public static string MsgSubjectRedact {
            get {
                return ResourceManager.GetString("MsgSubjectRedact", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replacement Text.
        /// </summary>
        public static string MsgSubjectReplacementText {
            get {
                return ResourceManager.GetString("MsgSubjectReplacementText", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reply.
        /// </summary>
        public static string MsgSubjectReply {
            get {
                return ResourceManager.GetString("MsgSubjectReply", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set to.
        /// </summary>
        public static string MsgSubjectSetTo {
            get {
                return ResourceManager.GetString("MsgSubjectSetTo", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Snapshot.
        /// </summary>
        public static string MsgSubjectSnapshot {
            get {
                return ResourceManager.GetString("MsgSubjectSnapshot", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Square.
        /// </summary>
        public static string MsgSubjectSquare {
            get {
                return ResourceManager.GetString("MsgSubjectSquare", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Squiggly.
        /// </summary>
        public static string MsgSubjectSquiggly {
            get {
                return ResourceManager.GetString("MsgSubjectSquiggly", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stamp.
        /// </summary>
        public static string MsgSubjectStamp {
            get {
                return ResourceManager.GetString("MsgSubjectStamp", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Typewriter.
        /// </summary>
        public static string MsgSubjectTypewriter {
            get {
                return ResourceManager.GetString("MsgSubjectTypewriter", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Underline.
        /// </summary>
        public static string MsgSubjectUnderline {
            get {
                return ResourceManager.GetString("MsgSubjectUnderline", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (unknown).
        /// </summary>
        public static string MsgUnknown {
            get {
                return ResourceManager.GetString("MsgUnknown", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web link.
        /// </summary>
        public static string MsgWebLink {
            get {
                return ResourceManager.GetString("MsgWebLink", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_begin {
            get {
                object obj = ResourceManager.GetObject("nav_begin", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_begin_40x40 {
            get {
                object obj = ResourceManager.GetObject("nav_begin_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_end {
            get {
                object obj = ResourceManager.GetObject("nav_end", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_end_40x40 {
            get {
                object obj = ResourceManager.GetObject("nav_end_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_next {
            get {
                object obj = ResourceManager.GetObject("nav_next", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_next_40x40 {
            get {
                object obj = ResourceManager.GetObject("nav_next_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_previous {
            get {
                object obj = ResourceManager.GetObject("nav_previous", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_previous_40x40 {
            get {
                object obj = ResourceManager.GetObject("nav_previous_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap open_all {
            get {
                object obj = ResourceManager.GetObject("open_all", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap open_all_40x40 {
            get {
                object obj = ResourceManager.GetObject("open_all_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap orange_dot {
            get {
                object obj = ResourceManager.GetObject("orange_dot", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap orange_dot_40x40 {
            get {
                object obj = ResourceManager.GetObject("orange_dot_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap package_50x50 {
            get {
                object obj = ResourceManager.GetObject("package_50x50", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pan {
            get {
                object obj = ResourceManager.GetObject("pan", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pan_40x40 {
            get {
                object obj = ResourceManager.GetObject("pan_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap paste {
            get {
                object obj = ResourceManager.GetObject("paste", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap paste_40x40 {
            get {
                object obj = ResourceManager.GetObject("paste_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap paste_formatting {
            get {
                object obj = ResourceManager.GetObject("paste_formatting", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap paste_formatting_40x40 {
            get {
                object obj = ResourceManager.GetObject("paste_formatting_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pause {
            get {
                object obj = ResourceManager.GetObject("pause", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pause_40x40 {
            get {
                object obj = ResourceManager.GetObject("pause_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pdfa_32x32 {
            get {
                object obj = ResourceManager.GetObject("pdfa_32x32", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pdfa_64x64 {
            get {
                object obj = ResourceManager.GetObject("pdfa_64x64", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Scale.
        /// </summary>
        public static string PDFPrintSetupTypeCustomScale {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeCustomScale", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fit To Margins.
        /// </summary>
        public static string PDFPrintSetupTypeFitToMargins {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeFitToMargins", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fit To Paper.
        /// </summary>
        public static string PDFPrintSetupTypeFitToPaper {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeFitToPaper", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple Pages Per Sheet.
        /// </summary>
        public static string PDFPrintSetupTypeMultiplePagesPerSheet {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeMultiplePagesPerSheet", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string PDFPrintSetupTypeNone {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeNone", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shrink Large Images.
        /// </summary>
        public static string PDFPrintSetupTypeShrinkLargeImages {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeShrinkLargeImages", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shrink Large Images and Margins.
        /// </summary>
        public static string PDFPrintSetupTypeShrinkLargeImagesMargins {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeShrinkLargeImagesMargins", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tile All Pages.
        /// </summary>
        public static string PDFPrintSetupTypeTileAllPages {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeTileAllPages", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tile Large Pages.
        /// </summary>
        public static string PDFPrintSetupTypeTileLargePages {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeTileLargePages", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pen {
            get {
                object obj = ResourceManager.GetObject("pen", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pen_40x40 {
            get {
                object obj = ResourceManager.GetObject("pen_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap play {
            get {
                object obj = ResourceManager.GetObject("play", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap play_40x40 {
            get {
                object obj = ResourceManager.GetObject("play_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap plus {
            get {
                object obj = ResourceManager.GetObject("plus", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap plus_40x40 {
            get {
                object obj = ResourceManager.GetObject("plus_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pointer {
            get {
                object obj = ResourceManager.GetObject("pointer", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pointer_40x40 {
            get {
                object obj = ResourceManager.GetObject("pointer_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polygon {
            get {
                object obj = ResourceManager.GetObject("polygon", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polygon_40x40 {
            get {
                object obj = ResourceManager.GetObject("polygon_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polyline {
            get {
                object obj = ResourceManager.GetObject("polyline", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polyline_40x40 {
            get {
                object obj = ResourceManager.GetObject("polyline_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap postit {
            get {
                object obj = ResourceManager.GetObject("postit", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap postit_40x40 {
            get {
                object obj = ResourceManager.GetObject("postit_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap properties {
            get {
                object obj = ResourceManager.GetObject("properties", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap properties_40x40 {
            get {
                object obj = ResourceManager.GetObject("properties_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap question_generic {
            get {
                object obj = ResourceManager.GetObject("question_generic", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rectangle {
            get {
                object obj = ResourceManager.GetObject("rectangle", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rectangle_40x40 {
            get {
                object obj = ResourceManager.GetObject("rectangle_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap redaction {
            get {
                object obj = ResourceManager.GetObject("redaction", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap redaction_40x40 {
            get {
                object obj = ResourceManager.GetObject("redaction_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap redo {
            get {
                object obj = ResourceManager.GetObject("redo", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap redo_40x40 {
            get {
                object obj = ResourceManager.GetObject("redo_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap reply {
            get {
                object obj = ResourceManager.GetObject("reply", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap reply_40x40 {
            get {
                object obj = ResourceManager.GetObject("reply_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_icon {
            get {
                object obj = ResourceManager.GetObject("revu_icon", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_icon_26x26 {
            get {
                object obj = ResourceManager.GetObject("revu_icon_26x26", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_icon_40x40 {
            get {
                object obj = ResourceManager.GetObject("revu_icon_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_icon_52x52 {
            get {
                object obj = ResourceManager.GetObject("revu_icon_52x52", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_name_dark_30x20 {
            get {
                object obj = ResourceManager.GetObject("revu_name_dark_30x20", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_name_dark_60x40 {
            get {
                object obj = ResourceManager.GetObject("revu_name_dark_60x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_name_light_30x20 {
            get {
                object obj = ResourceManager.GetObject("revu_name_light_30x20", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_name_light_60x40 {
            get {
                object obj = ResourceManager.GetObject("revu_name_light_60x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Revu_tablet_down {
            get {
                object obj = ResourceManager.GetObject("Revu_tablet_down", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Revu_tablet_hover {
            get {
                object obj = ResourceManager.GetObject("Revu_tablet_hover", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Revu_tablet_normal {
            get {
                object obj = ResourceManager.GetObject("Revu_tablet_normal", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rooms {
            get {
                object obj = ResourceManager.GetObject("rooms", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rooms_40x40 {
            get {
                object obj = ResourceManager.GetObject("rooms_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rooms_highlight {
            get {
                object obj = ResourceManager.GetObject("rooms_highlight", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rooms_highlight_40x40 {
            get {
                object obj = ResourceManager.GetObject("rooms_highlight_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rotate_ccw {
            get {
                object obj = ResourceManager.GetObject("rotate_ccw", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rotate_ccw_40x40 {
            get {
                object obj = ResourceManager.GetObject("rotate_ccw_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rotate_cw {
            get {
                object obj = ResourceManager.GetObject("rotate_cw", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rotate_cw_40x40 {
            get {
                object obj = ResourceManager.GetObject("rotate_cw_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap select_text {
            get {
                object obj = ResourceManager.GetObject("select_text", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap select_text_40x40 {
            get {
                object obj = ResourceManager.GetObject("select_text_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets {
            get {
                object obj = ResourceManager.GetObject("sets", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
