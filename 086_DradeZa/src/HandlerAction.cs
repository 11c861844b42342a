/*
 * Callback type that receives an action, a JavaScript event and an open-action flag.
 */
using DradeZa.Actions;
using DradeZa.JavaScript;

namespace DradeZa;

public delegate void HandlerAction(AAction pAction, JavaScriptEvent pEvent, bool pIsOpenAction);
