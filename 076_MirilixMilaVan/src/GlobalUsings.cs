// SDK is the plug-in framework SelviDex (SDK.APlugin, SDK.ANativeDoc, SDK.PushbuttonPub in the release plug-ins).
global using SDK = SelviDex;
