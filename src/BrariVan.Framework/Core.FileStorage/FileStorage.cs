/*
 * Roots the client's file storage at a "FileStorage" subfolder of the client data cache directory,
 * which is created if missing when an instance is built. The factory ignores its context and
 * returns a new instance on each call.
 */
using System;
using System.IO;
using BrariVan.Core.Configuration;

namespace BrariVan.Core.FileStorage
{
    /// <summary>
    /// The client's file storage, under the client data cache folder.
    /// </summary>
    public class FileStorage : IDisposable
    {
        public FileStorage()
        {
            RootDirectory = ProductDeploymentValues.Instance.ClientDataCacheDirectory.CreateSubdirectory("FileStorage");
        }

        public DirectoryInfo RootDirectory { get; private set; }

        public void Dispose()
        {
        }
    }

    public static class FileStorageFactory
    {
        public static FileStorage GetInstance(object context)
        {
            return new FileStorage();
        }
    }
}
