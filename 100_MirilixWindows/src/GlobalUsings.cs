// The document context this part's views, inputs and tabs name is the framework's.
global using DocumentContext = Mirilix.Framework.View.DocumentContext;
global using HandlerDocumentContext = Mirilix.Framework.View.HandlerDocumentContext;
global using HandlerDocumentContext2 = Mirilix.Framework.View.HandlerDocumentContext2;
global using HandlerDocumentContextBool = Mirilix.Framework.View.HandlerDocumentContextBool;
