using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using Mirilix;

[assembly: AssemblyTitle("Mirilix.Windows.Utilities")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("Release")]
[assembly: AssemblyCompany("Mirilix Software, Inc.")]
[assembly: AssemblyProduct("Mirilix Revu")]
[assembly: AssemblyCopyright("Copyright (c) 2005-2023 Mirilix Software, Inc. All Rights Reserved.")]
[assembly: NeutralResourcesLanguage("en-US")]
[assembly: EmbedTrace(false)]
#if NO_ES
[assembly: AssemblyDelaySign(true)]
#endif
#if OMIT_ATTRIBUTION
[assembly: AssemblyInformationalVersion("")]
#else
[assembly: AssemblyInformationalVersion("r3ds/T+TB0AgBIucxZOzVdnNG/bsUZzNRk2KYPIYUa6ADY98ggJGKEOaKWIRssqpAIuQ37JrwtZ8DBCwNfHd9RZh3nnddXNvQj2+yDvWzHtc3uZHpLDTrHZ5TZ/CSPMWew1gy7DhcCHC2MZFxvCMvdDaXkysUanpGeAipahiRGNAe3DLs8YkpuhbC5DvFEVIRFHBSp4+Af8PBJkBMfBdlA0Ng00YQVYgPLTd0iW8EHbkCfmZp9WC+OFFd7FuIzU6D0DOl90RlumBs8G70jJEjWbrWJdLDozHWBvXR/4Vxnp6fOYSm0v0fGKLrv4MfJ8CbgkfuW0vumDaMz81IKg==")]
#endif
[assembly: ComVisible(false), ClsCompliant(true)]
