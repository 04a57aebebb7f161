/*
 * Lets assemblies stored as manifest resources of this assembly be resolved on demand.
 * RegisterEmbeddedAssemblies recovers a list of name and resource-name pairs. Pairs whose resource
 * name has a given prefix are extracted once to files next to this assembly, and the rest are
 * recorded in assemblyResourceNames. The AssemblyResolve handler it attaches matches requests
 * against those records and reads the resource through ResourceDecoder. It loads the bytes from
 * memory, with symbols when present, and falls back to a temp file when that load fails. Loaded
 * assemblies are cached in embeddedAssemblies.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Management;
using System.Windows.Forms;
namespace EmbeddedResources
{
    internal class EmbeddedAssemblyLoader
    {
        /// <summary>
        /// Loaded assemblies keyed by requested name; this table is also the lock for the resolve
        /// handler.
        /// </summary>
        static readonly Hashtable embeddedAssemblies = new Hashtable();
        /// <summary>
        /// Registered assembly name mapped to manifest resource name.
        /// </summary>
        static readonly Hashtable assemblyResourceNames = new Hashtable();
        /// <summary>
        /// Each call attaches another AssemblyResolve handler.
        /// </summary>
        internal static void RegisterEmbeddedAssemblies()
        {
            string value = "ﾲﾖﾜﾍﾐﾌﾐﾙﾋ\uFFD1ﾻﾚﾏﾓﾐﾆﾒﾚﾑﾋ\uFFD1ﾨﾖﾑﾛﾐﾈﾌﾶﾑﾌﾋﾞﾓﾓﾚﾍￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￌ\uFFD1ￏ\uFFD1ￏ\uFFD1ￏￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂﾜﾚￌￊﾙ\uFFC8\uFFC9ﾙﾜﾛﾞￇￍﾝﾞﾛￜￜﾒﾊﾕﾮﾫﾝﾗﾐﾽﾽﾘﾈￋﾮﾓￎﾉￔﾩﾭﾧﾈￂￂￜￜ";
            // Each character is bitwise complemented to recover the list text.
            char[] chars = value.ToCharArray(); for (int i = 0; i < chars.Length; i++) { chars[i] = (char)~chars[i]; } value = new string(chars);
            string[] entries = value.Split(new string[] { StringTable.GetString(2258) }, StringSplitOptions.RemoveEmptyEntries);
            if (entries != null && entries.Length >= 0)
            {
                // Entries are read as pairs, so the list must hold an even number of them for
                // entries[i + 1] to exist.
                for (int i = 0; i < entries.Length; i += 2)
                {
                    // Resources with this prefix are written to disk next to this assembly instead
                    // of being resolved in memory.
                    if (entries[i + 1].StartsWith(StringTable.GetString(2263)))
                    {
                        try
                        {
                            Assembly executingAssembly = Assembly.GetExecutingAssembly();
                            string filePath = Path.Combine(Path.GetDirectoryName(executingAssembly.Location), entries[i]);
                            // An existing file is left alone, so extraction happens only while the
                            // file is absent.
                            if (File.Exists(filePath) == false)
                            {
                                foreach (string resourceName in executingAssembly.GetManifestResourceNames())
                                {
                                    if (resourceName == entries[i + 1])
                                    {
                                        Stream resourceStream = executingAssembly.GetManifestResourceStream(resourceName);
                                        byte[] assemblyBytes = ResourceDecoder.ReadResource(resourceStream);
                                        using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write)) { fileStream.Write(assemblyBytes, 0, assemblyBytes.Length); }
                                        resourceStream.Close();
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        assemblyResourceNames[entries[i]] = entries[i + 1];
                    }
                }
            }
            AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
            {
                // Serializes resolution so concurrent requests cannot load and cache the same
                // assembly twice.
                lock (embeddedAssemblies)
                {
                    Assembly assembly = null;
                    string requestedAssemblyName = e.Name;
                    string assemblyResourceName = string.Empty;
                    foreach (string registeredAssemblyName in assemblyResourceNames.Keys)
                    {
                        // Registered names are prefix-matched against the request. For example, a
                        // request for "Foo" matches "Foo, Culture=neutral" but would also match
                        // "FooBar", and the first match in Hashtable order wins.
                        if (registeredAssemblyName.StartsWith(requestedAssemblyName))
                        {
                            // The cache is read here by registered name but filled below by
                            // requested name, so it returns a hit only when the request spells the
                            // name exactly as registered.
                            assembly = embeddedAssemblies[registeredAssemblyName] as Assembly;
                            if (assembly != null) { return assembly; }
                            assemblyResourceName = assemblyResourceNames[registeredAssemblyName] as string;
                            break;
                        }
                    }
                    // Returning null lets the runtime or other handlers continue the resolution.
                    if (assemblyResourceName.Length == 0) { return null; }
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    foreach (string resourceName in executingAssembly.GetManifestResourceNames())
                    {
                        if (resourceName == assemblyResourceName)
                        {
                            Stream resourceStream = executingAssembly.GetManifestResourceStream(resourceName);
                            byte[] assemblyBytes = ResourceDecoder.ReadResource(resourceStream);
                            byte[] symbolBytes = null;
                            try
                            {
                                // Symbols are looked up as a sibling resource named after the
                                // assembly resource plus a string-table suffix. From here on
                                // assemblyResourceName holds that extended name, which also names
                                // the temp directory.
                                assemblyResourceName += StringTable.GetString(2266);
                                foreach (string symbolName in executingAssembly.GetManifestResourceNames())
                                {
                                    if (symbolName == assemblyResourceName)
                                    {
                                        Stream symbolStream = executingAssembly.GetManifestResourceStream(symbolName);
                                        symbolBytes = ResourceDecoder.ReadResource(symbolStream);
                                    }
                                }
                            }
                            catch (Exception) { }
                            bool loadFailed = false;
                            try
                            {
                                if (symbolBytes == null)
                                {
                                    assembly = Assembly.Load(assemblyBytes);
                                }
                                else
                                {
                                    // If loading with symbols fails, the load is retried without
                                    // them.
                                    try { assembly = Assembly.Load(assemblyBytes, symbolBytes); }
                                    catch (Exception) { assembly = Assembly.Load(assemblyBytes); }
                                }
                            }
                            catch (System.IO.FileLoadException) { loadFailed = true; }
                            catch (BadImageFormatException) { loadFailed = true; }
                            // Only FileLoadException and BadImageFormatException lead to the
                            // temp-file fallback; other exceptions from the in-memory load
                            // propagate.
                            if (loadFailed)
                            {
                                string simpleName = GetSimpleName(requestedAssemblyName);
                                string filePath = WriteToTempFile(assemblyBytes, assemblyResourceName, simpleName, StringTable.GetString(2269));
                                if (symbolBytes != null)
                                {
                                    WriteToTempFile(symbolBytes, assemblyResourceName, simpleName, StringTable.GetString(2278));
                                }
                                assembly = Assembly.LoadFile(filePath);
                            }
                            embeddedAssemblies[requestedAssemblyName] = assembly;
                            return assembly;
                        }
                    }
                    return null;
                }
            };
        }
        /// <summary>
        /// Writes into a subdirectory of the temp path named after the resource. An existing file
        /// is reused without comparing contents, so the first copy written stays.
        /// </summary>
        private static string WriteToTempFile(byte[] data, string directoryName, string fileName, string extension)
        {
            directoryName = Path.Combine(Path.GetTempPath(), directoryName);
            string filePath = Path.Combine(directoryName, fileName + extension);
            if (File.Exists(filePath) == false)
            {
                Directory.CreateDirectory(directoryName);
                FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            return filePath;
        }
        /// <summary>
        /// Cuts a display name at its first comma, so "Foo, Culture=neutral" gives "Foo"; a name
        /// with no comma comes back unchanged.
        /// </summary>
        static private string GetSimpleName(string assemblyName)
        {
            int index = assemblyName.IndexOf(',');
            if (index >= 0) { assemblyName = assemblyName.Substring(0, index); }
            return assemblyName;
        }
    }
}
