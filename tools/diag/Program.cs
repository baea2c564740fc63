/*
 * Parses every .cs file under the folder given first, skipping paths containing /obj/ or /bin/, as
 * C# 9, compiles them against the remaining arguments as references, and prints each error's
 * relative path, line, id and message.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

// args: the src folder, then the reference assemblies
var src = Path.GetFullPath(args[0]);
var trees = Directory.EnumerateFiles(src, "*.cs", SearchOption.AllDirectories)
    .Where(f => !f.Contains("/obj/") && !f.Contains("/bin/"))
    .Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(f), new CSharpParseOptions(LanguageVersion.CSharp9), f));
var refs = args.Skip(1).Select(r => MetadataReference.CreateFromFile(r));
var compilation = CSharpCompilation.Create("Game", trees, refs, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
foreach (var d in compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error))
{
    var at = d.Location.GetLineSpan();
    // Roslyn's line positions count from zero, hence the added one.
    Console.WriteLine($"{Path.GetRelativePath(src, at.Path)}({at.StartLinePosition.Line + 1}): {d.Id}: {d.GetMessage()}");
}
