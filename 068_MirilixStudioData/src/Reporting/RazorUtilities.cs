using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using System.Web.Razor;

namespace Mirilix.Studio.Data.Reporting
{
    public class RazorUtilities
    {
        /// <summary>
        /// parses the .cshtml and returns an instance of the RazorEmailTemplateBase
        /// </summary>
        public static RazorEmailTemplateBase GetEmailTemplate()
        {
            var language = new CSharpRazorCodeLanguage();
            // DefaultNamespace plus DefaultClassName must equal the name later passed to
            // CreateInstance; the nameof parts join to "Mirilix.Studio.Data.Reporting".
            var host = new RazorEngineHost(language)
            {
                DefaultBaseClass = typeof(RazorEmailTemplateBase).FullName,
                DefaultClassName = "EmailTemplate",
                DefaultNamespace = $"{nameof(Mirilix)}.{nameof(Studio)}.{nameof(Data)}.{nameof(Reporting)}"
            };
            // Each import becomes a using directive in the generated code, so template expressions
            // can use System and System.Collections types without qualifying them.
            host.NamespaceImports.Add($"{nameof(System)}");
            host.NamespaceImports.Add("System.Collections");

            var engine = new RazorTemplateEngine(host);
            // The relative path resolves against the process's current directory, and
            // File.ReadAllText throws if the file is not there.
            var filepath = "./Templates/Email/EmailTemplate.cshtml";
            var templateContents = File.ReadAllText(filepath);
            var fileReader = new StringReader(templateContents);
            var razorResult = engine.GenerateCode(fileReader);

            Assembly results = CompileCodeCompileUnit(razorResult.GeneratedCode);
            // Assembly.CreateInstance returns null when no type has this name, and casting null
            // then yields null rather than throwing.
            var type = results.CreateInstance($"{nameof(Mirilix)}.{nameof(Studio)}.{nameof(Data)}.{nameof(Reporting)}.EmailTemplate");

            return (RazorEmailTemplateBase)type;
        }

        /// <summary>
        /// parses the .cshtml and returns an instance of the RazorEmailTemplateBase
        /// </summary>
        public static RazorEmailTemplateBase GetSessionChangeEmailTemplate()
        {
            // Same steps as GetEmailTemplate; the class name and the CreateInstance name must
            // still match after any edit.
            var language = new CSharpRazorCodeLanguage();
            var host = new RazorEngineHost(language)
            {
                DefaultBaseClass = typeof(RazorEmailTemplateBase).FullName,
                DefaultClassName = "SessionChangeEmailTemplate",
                DefaultNamespace = $"{nameof(Mirilix)}.{nameof(Studio)}.{nameof(Data)}.{nameof(Reporting)}"
            };
            host.NamespaceImports.Add($"{nameof(System)}");
            host.NamespaceImports.Add("System.Collections");

            var engine = new RazorTemplateEngine(host);
            var filepath = "./Templates/Email/SessionChangeEmailTemplate.cshtml";
            var templateContents = File.ReadAllText(filepath);
            var fileReader = new StringReader(templateContents);
            var razorResult = engine.GenerateCode(fileReader);

            Assembly results = CompileCodeCompileUnit(razorResult.GeneratedCode);
            var type = results.CreateInstance($"{nameof(Mirilix)}.{nameof(Studio)}.{nameof(Data)}.{nameof(Reporting)}.SessionChangeEmailTemplate");

            return (RazorEmailTemplateBase)type;
        }

        /// <summary>
        /// parses the .cshtml and returns an instance of the RazorEmailTemplateBase
        /// </summary>
        public static RazorEmailTemplateBase GetProjectChangeEmailTemplate()
        {
            // Same steps as GetEmailTemplate, using the project-change class name and file.
            var language = new CSharpRazorCodeLanguage();
            var host = new RazorEngineHost(language)
            {
                DefaultBaseClass = typeof(RazorEmailTemplateBase).FullName,
                DefaultClassName = "ProjectChangeEmailTemplate",
                DefaultNamespace = $"{nameof(Mirilix)}.{nameof(Studio)}.{nameof(Data)}.{nameof(Reporting)}"
            };
            host.NamespaceImports.Add($"{nameof(System)}");
            host.NamespaceImports.Add("System.Collections");

            var engine = new RazorTemplateEngine(host);
            var filepath = "./Templates/Email/ProjectChangeEmailTemplate.cshtml";
            var templateContents = File.ReadAllText(filepath);
            var fileReader = new StringReader(templateContents);
            var razorResult = engine.GenerateCode(fileReader);

            Assembly results = CompileCodeCompileUnit(razorResult.GeneratedCode);
            var type = results.CreateInstance($"{nameof(Mirilix)}.{nameof(Studio)}.{nameof(Data)}.{nameof(Reporting)}.ProjectChangeEmailTemplate");

            return (RazorEmailTemplateBase)type;
        }

        /// <summary>
        /// parses the .cshtml and returns an instance of the RazorEmailTemplateBase
        /// </summary>
        public static RazorEmailTemplateBase GetMarkupAlertEmailTemplate()
        {
            // Same steps as GetEmailTemplate, using the markup-alert class name and file.
            var language = new CSharpRazorCodeLanguage();
            var host = new RazorEngineHost(language)
            {
                DefaultBaseClass = typeof(RazorEmailTemplateBase).FullName,
                DefaultClassName = "MarkupAlertEmailTemplate",
                DefaultNamespace = $"{nameof(Mirilix)}.{nameof(Studio)}.{nameof(Data)}.{nameof(Reporting)}"
            };
            host.NamespaceImports.Add($"{nameof(System)}");
            host.NamespaceImports.Add("System.Collections");

            var engine = new RazorTemplateEngine(host);
            var filepath = "./Templates/Email/MarkupAlertEmailTemplate.cshtml";
            var templateContents = File.ReadAllText(filepath);
            var fileReader = new StringReader(templateContents);
            var razorResult = engine.GenerateCode(fileReader);

            Assembly results = CompileCodeCompileUnit(razorResult.GeneratedCode);
            var type = results.CreateInstance($"{nameof(Mirilix)}.{nameof(Studio)}.{nameof(Data)}.{nameof(Reporting)}.MarkupAlertEmailTemplate");

            return (RazorEmailTemplateBase)type;
        }

        /// <summary>
        /// Compiles the code and returns the assembly
        /// </summary>
        private static Assembly CompileCodeCompileUnit(CodeCompileUnit code)
        {
            // The references list the assemblies the generated code may use; the nameof parts give
            // "System.dll" and "System.Linq.dll".
            var compilerparams = new CompilerParameters();
            compilerparams.ReferencedAssemblies.Add($"{nameof(System)}.dll");
            compilerparams.ReferencedAssemblies.Add("System.Core.dll");
            compilerparams.ReferencedAssemblies.Add($"{nameof(System)}.{nameof(System.Linq)}.dll");
            compilerparams.ReferencedAssemblies.Add("Mirilix.Studio.Shared.dll");
            // Referencing this assembly by its loaded file location lets the generated class
            // resolve RazorEmailTemplateBase as its base class.
            compilerparams.ReferencedAssemblies.Add(typeof(RazorEmailTemplateBase).Assembly.Location);
            // With GenerateInMemory set, CompiledAssembly hands back the loaded assembly for the
            // getters to instantiate from.
            compilerparams.GenerateInMemory = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromDom(compilerparams, code);
            var assembly = results.CompiledAssembly;
            return assembly;
        }
    }
}
