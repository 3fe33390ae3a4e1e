/*
 * Copies each embedded resource whose name starts with "engine/" into a per-user folder under
 * LocalApplicationData, skipping files whose bytes already match. ScriptPath names a file that
 * exists on disk only after EnsureExtracted has written it.
 */
using System;
using System.IO;
using System.Linq;

namespace Win11Debloater.Services
{
    public static class EmbeddedEngineExtractor
    {
        /// <summary>
        /// Matched ordinally and then cut off, so "engine/engine.ps1" lands as "engine.ps1" in
        /// EngineDirectory.
        /// </summary>
        private const string ResourcePrefix = "engine/";

        public static string EngineDirectory => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Branding.AppDataFolderName,
            "engine");

        /// <summary>
        /// The extracted engine script that the main window runs.
        /// </summary>
        public static string ScriptPath => Path.Combine(EngineDirectory, "engine.ps1");

        /// <summary>
        /// Writes every embedded engine/... resource into EngineDirectory, rewriting a file that is
        /// missing or differs. Throws when the build carries no engine.
        /// </summary>
        public static void EnsureExtracted()
        {
            var asm = typeof(EmbeddedEngineExtractor).Assembly;
            var names = asm.GetManifestResourceNames()
                .Where(n => n.StartsWith(ResourcePrefix, StringComparison.Ordinal))
                .ToArray();
            if (names.Length == 0)
            {
                throw new InvalidOperationException("This build carries no engine.");
            }

            foreach (var name in names)
            {
                // The name comes from GetManifestResourceNames, so a stream exists for it.
                using var stream = asm.GetManifestResourceStream(name)!;
                using var buffer = new MemoryStream();
                stream.CopyTo(buffer);
                var bytes = buffer.ToArray();

                var target = Path.Combine(EngineDirectory, name[ResourcePrefix.Length..]);
                // Comparing bytes keeps identical files untouched, while a stale or edited copy is
                // overwritten.
                if (File.Exists(target) && File.ReadAllBytes(target).AsSpan().SequenceEqual(bytes))
                {
                    continue;
                }

                // Creates EngineDirectory on first run, and any subfolder that a resource's
                // remaining name contains.
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                File.WriteAllBytes(target, bytes);
            }
        }
    }
}
