// The document context this part's views, inputs and tabs name is the framework's.
global using DocumentContext = Mirilix.Framework.View.DocumentContext;
