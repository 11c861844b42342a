// The document context this part's views, inputs and tabs name is the framework's.
global using DocumentContext = Mirilix.Framework.View.DocumentContext;
global using HandlerDocumentContext = Mirilix.Framework.View.HandlerDocumentContext;
global using HandlerDocumentContext2 = Mirilix.Framework.View.HandlerDocumentContext2;
global using HandlerDocumentContextBool = Mirilix.Framework.View.HandlerDocumentContextBool;

// The view layer this part's callers name is the framework's (this part's newer copies repeat it).
global using DocumentView = Mirilix.Framework.View.DocumentView;
global using DocumentCanvas = Mirilix.Framework.View.DocumentCanvas;
global using InputManager = Mirilix.Framework.View.Input.InputManager;
global using AInteraction = Mirilix.Framework.View.Input.AInteraction;
global using PopupHandler = Mirilix.Framework.View.Input.PopupHandler;
global using BB3DControl = Mirilix.Framework.View.BB3DControl;
global using UnitsManager = Mirilix.Framework.Support.Units.UnitsManager;
global using NonClientControlHook = Mirilix.Framework.Support.Frame.NonClientControlHook;

// The batch manager and the interaction bases this part's tools name are the framework's (this part's newer
// copies repeat them; the framework's take the program's input, units and batch managers too).
global using BatchAnnotationManager = Mirilix.Framework.Support.Annotations.BatchAnnotationManager;
global using SelectRectangle = Mirilix.Framework.View.Input.Select.SelectRectangle;
global using SelectPolyOrRectangle = Mirilix.Framework.View.Input.Select.SelectPolyOrRectangle;
global using SelectText = Mirilix.Framework.View.Input.Select.SelectText;
global using AEditRichText = Mirilix.Framework.View.Input.Edit.AEditRichText;
global using BBCopyItem = Mirilix.Framework.View.Input.BBCopyItem;
global using PanZoomInteraction = Mirilix.Framework.View.Input.PanZoomInteraction;
