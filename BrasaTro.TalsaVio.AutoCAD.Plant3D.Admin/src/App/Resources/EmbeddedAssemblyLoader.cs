/*
 * Makes assemblies and files embedded as manifest resources available at run time. Initialize
 * recovers a text map of file or assembly names paired with resource names, writes some of those
 * resources next to the executing assembly, and keeps the rest in ResourceMap before hooking
 * AppDomain.AssemblyResolve. When the runtime cannot find an assembly, OnAssemblyResolve looks the
 * name up in that map and loads the matching resource bytes from memory. If that fails, it writes
 * them to a temp file and loads that instead, caching the result. Two small EventArgs classes
 * carry request failure and success or error status.
 */
namespace App.Resources
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Net;
    using System.Reflection;

    internal class EmbeddedAssemblyLoader
    {
        /// <summary>
        /// Holds resolved assemblies, and its instance is also the lock that serializes every
        /// OnAssemblyResolve call.
        /// </summary>
        private static readonly Hashtable LoadedAssemblies = new Hashtable();
        /// <summary>
        /// Maps an assembly name key to the manifest resource name holding its bytes; it is filled
        /// only by Initialize.
        /// </summary>
        private static readonly Hashtable ResourceMap = new Hashtable();

        /// <summary>
        /// Must run before any embedded assembly is needed, because the resolve handler is attached
        /// only at the end and relies on ResourceMap being complete.
        /// </summary>
        internal static void Initialize()
        {
            string encoded = "ﾨﾯﾹﾫﾐﾐﾓﾔﾖﾋￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￌ\uFFD1ￊ\uFFD1ￋￏￎￍￇ\uFFD1ￎￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￌￎﾝﾙￌￇￊ\uFFC9ﾞﾛￌ\uFFC9ￋﾚￌￊￜￜﾦﾲﾑﾐﾓﾦﾵￆﾙﾆﾕ\uFFD0ﾾﾯﾵﾰﾭﾬﾋﾶﾻﾘￂￂￜￜﾧﾜﾚﾚﾛ\uFFD1ﾨﾏﾙ\uFFD1ﾻﾞﾋﾞﾸﾍﾖﾛￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￍ\uFFD1\uFFC9\uFFD1ￏ\uFFD1ￏￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￌﾚￋ\uFFC9\uFFC9ￆﾛￍﾙￌￏￍￋￋﾙￋￜￜ\uFFC9ﾎﾥﾼￋﾸﾖﾹﾯﾶﾱﾕￋￋﾻﾐﾊﾥﾬￆﾌﾾￂￂￜￜﾧﾜﾚﾚﾛ\uFFD1ﾨﾏﾙ\uFFD1ﾫﾐﾐﾓﾔﾖﾋￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￍ\uFFD1\uFFC9\uFFD1ￏ\uFFD1ￏￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￌﾚￋ\uFFC9\uFFC9ￆﾛￍﾙￌￏￍￋￋﾙￋￜￜﾚﾏﾺￔﾰￌￆﾹﾰﾶﾋﾭﾏﾦￔﾦﾙﾻￇﾗﾊﾘￂￂￜￜﾬﾆﾌﾋﾚﾒ\uFFD1ﾻﾞﾋﾞ\uFFD1ﾬﾮﾳﾖﾋﾚￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￎ\uFFD1ￏ\uFFD1ￆ\uFFC9\uFFD1ￏￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂﾛﾝￆￌ\uFFC8ﾝﾜￍﾛￋￋﾙﾙￎￌￆￜￜﾔﾩﾌﾦﾅﾸﾔﾈﾔﾦﾋﾌﾝￌﾪﾱﾦﾨﾦￏﾒﾈￂￂￜￜ";
            var chars = encoded.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each character is restored by bitwise complement, so applying the same step
                // twice gives back the stored text.
                chars[i] = (char)~chars[i];
            }

            encoded = new string(chars);
            string mapText = encoded;
            string[] separators = new string[] { StringLookup.Get(0x328) };
            // The split entries are read in pairs: the even index is a name and the following odd
            // index is the resource name that belongs to it.
            string[] entries = mapText.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            if (entries != null && entries.Length >= 0x0)
            {
                for (int index = 0x0; index < entries.Length; index += 0x2)
                {
                    // Resources with this prefix are written out as files rather than mapped for
                    // resolution, and the continue below keeps them out of ResourceMap.
                    if (entries[index + 0x1].StartsWith(StringLookup.Get(0x32d)))
                    {
                        try
                        {
                            Assembly executingAssembly = Assembly.GetExecutingAssembly();
                            string targetPath = Path.Combine(Path.GetDirectoryName(executingAssembly.Location), entries[index]);
                            // An existing file is left untouched, so extraction happens only once
                            // per install directory.
                            if (!File.Exists(targetPath))
                            {
                                foreach (string resourceName in executingAssembly.GetManifestResourceNames())
                                {
                                    if (resourceName == entries[index + 0x1])
                                    {
                                        System.IO.Stream resourceStream = executingAssembly.GetManifestResourceStream(resourceName);
                                        System.Byte[] data = ByteReader.ReadAllBytes(resourceStream);
                                        using (FileStream output = new FileStream(targetPath, FileMode.Create, FileAccess.Write))
                                        {
                                            output.Write(data, 0x0, data.Length);
                                        }

                                        resourceStream.Close();
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }

                        continue;
                    }

                    ResourceMap[entries[index]] = entries[index + 0x1];
                }
            }

            // From here on, every failed assembly bind in this AppDomain reaches
            // OnAssemblyResolve.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }

        /// <summary>
        /// Returns the path of the file in a per-resource folder under the user temp directory. An
        /// existing file is reused as is, and CreateDirectory does nothing when the folder is
        /// already there.
        /// </summary>
        private static string ExtractToTempFile(byte[] data, string folderName, string fileName, string extension)
        {
            folderName = Path.Combine(Path.GetTempPath(), folderName);
            string filePath = Path.Combine(folderName, fileName + extension);
            if (!File.Exists(filePath))
            {
                Directory.CreateDirectory(folderName);
                using (FileStream output = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    output.Write(data, 0x0, data.Length);
                }
            }

            return filePath;
        }

        /// <summary>
        /// Returning null tells the runtime this handler cannot supply the assembly, so binding
        /// continues or fails normally.
        /// </summary>
        private static System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            System.Reflection.Assembly result = null;
            string requestedName = args.Name;
            string resourceName = string.Empty;
            lock (LoadedAssemblies)
            {
                foreach (string key in ResourceMap.Keys)
                {
                    if (key.StartsWith(requestedName))
                    {
                        result = LoadedAssemblies[key] as System.Reflection.Assembly;
                        if (result != null)
                        {
                            return result;
                        }

                        resourceName = ResourceMap[key] as string;
                        break;
                    }
                }

                // No matching key leaves resourceName empty, which means the assembly is not
                // embedded here.
                if (resourceName.Length == 0x0)
                {
                    return null;
                }

                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                foreach (string name in executingAssembly.GetManifestResourceNames())
                {
                    if (name == resourceName)
                    {
                        System.IO.Stream assemblyStream = executingAssembly.GetManifestResourceStream(name);
                        System.Byte[] assemblyData = ByteReader.ReadAllBytes(assemblyStream);
                        System.Byte[] symbolData = null;
                        try
                        {
                            // A companion symbol resource is looked up by appending a suffix.
                            // Because resourceName is modified here, the temp folder name used
                            // below includes that suffix.
                            resourceName += StringLookup.Get(0x330);
                            foreach (string symbolName in executingAssembly.GetManifestResourceNames())
                            {
                                if (symbolName == resourceName)
                                {
                                    System.IO.Stream symbolStream = executingAssembly.GetManifestResourceStream(symbolName);
                                    symbolData = ByteReader.ReadAllBytes(symbolStream);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        bool loadFromFile = false;
                        try
                        {
                            if (symbolData == null)
                            {
                                result = Assembly.Load(assemblyData);
                            }
                            else
                            {
                                // If loading with symbols throws, it retries without them, so bad
                                // symbol data never blocks the assembly itself.
                                try
                                {
                                    result = Assembly.Load(assemblyData, symbolData);
                                }
                                catch (Exception)
                                {
                                    result = Assembly.Load(assemblyData);
                                }
                            }
                        }
                        catch (FileLoadException)
                        {
                            loadFromFile = true;
                        }
                        catch (BadImageFormatException)
                        {
                            loadFromFile = true;
                        }

                        // Only FileLoadException and BadImageFormatException lead to the on-disk
                        // fallback; other load exceptions propagate out of the handler.
                        if (loadFromFile)
                        {
                            string simpleName = GetSimpleName(requestedName);
                            var assemblyPath = ExtractToTempFile(assemblyData, resourceName, simpleName, StringLookup.Get(0x333));
                            if (symbolData != null)
                            {
                                ExtractToTempFile(assemblyData, resourceName, simpleName, StringLookup.Get(0x33c));
                            }

                            // LoadFile loads from the extracted path, giving the assembly a real
                            // file location instead of an in-memory image.
                            result = Assembly.LoadFile(assemblyPath);
                        }

                        // The result is cached under the requested display name and returned, even
                        // when it is null.
                        LoadedAssemblies[requestedName] = result;
                        return result;
                    }
                }

                return null;
            }
        }

        private static string GetSimpleName(string assemblyName)
        {
            int index = assemblyName.IndexOf(',');
            if (index >= 0x0)
            {
                assemblyName = assemblyName.Substring(0x0, index);
            }

            return assemblyName;
        }
    }

    /// <summary>
    /// Carries the HttpWebRequest that failed together with the exception raised for it, exposed
    /// through read-only properties.
    /// </summary>
    internal class RequestFailedEventArgs : EventArgs
    {
        internal HttpWebRequest request;
        internal Exception error;
        internal RequestFailedEventArgs(HttpWebRequest request, Exception error)
        {
            this.request = request;
            this.error = error;
        }

        public HttpWebRequest Request
        {
            get
            {
                return this.request;
            }
        }

        public Exception Error
        {
            get
            {
                return this.error;
            }
        }
    }

    /// <summary>
    /// Reports whether an operation succeeded, with an optional exception describing the failure.
    /// </summary>
    internal class StatusEventArgs : EventArgs
    {
        internal bool success;
        internal Exception error;

        public StatusEventArgs(bool success, Exception error)
        {
            this.success = success;
            this.error = error;
        }

        public bool Success
        {
            get
            {
                return this.success;
            }
        }

        public Exception Error
        {
            get
            {
                return this.error;
            }
        }
    }
}
