// Stand-in for PCLStorage (not served by NuGet): written from the app's calls, over System.IO.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum CreationCollisionOption
    {
        GenerateUniqueName,
        ReplaceExisting,
        FailIfExists,
        OpenIfExists
    }

    public enum NameCollisionOption
    {
        GenerateUniqueName,
        ReplaceExisting,
        FailIfExists
    }

    public interface IFile
    {
        string Name { get; }

        string Path { get; }

        Task<string> ReadAllTextAsync();

        Task WriteAllTextAsync(string contents);

        Task RenameAsync(string newName, NameCollisionOption collisionOption = NameCollisionOption.FailIfExists);
    }

    public interface IFolder
    {
        string Name { get; }

        string Path { get; }

        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    /// <summary>
    /// A folder of the file system.
    /// </summary>
    public class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Name => System.IO.Path.GetFileName(Path);

        public string Path { get; }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            var exists = File.Exists(path);
            if (exists && option == CreationCollisionOption.FailIfExists)
            {
                throw new IOException("File already exists: " + path);
            }
            if (exists && option == CreationCollisionOption.GenerateUniqueName)
            {
                path = UniqueName(path);
                exists = false;
            }
            if (!exists || option == CreationCollisionOption.ReplaceExisting)
            {
                File.WriteAllText(path, string.Empty);
            }
            return Task.FromResult<IFile>(new FileSystemFile(path));
        }

        internal static string UniqueName(string path)
        {
            var folder = System.IO.Path.GetDirectoryName(path);
            var name = System.IO.Path.GetFileNameWithoutExtension(path);
            var extension = System.IO.Path.GetExtension(path);
            var number = 2;
            string candidate;
            do
            {
                candidate = System.IO.Path.Combine(folder, $"{name} ({number++}){extension}");
            }
            while (File.Exists(candidate));
            return candidate;
        }
    }

    /// <summary>
    /// A file of the file system.
    /// </summary>
    public class FileSystemFile : IFile
    {
        public FileSystemFile(string path)
        {
            Path = path;
        }

        public string Name => System.IO.Path.GetFileName(Path);

        public string Path { get; private set; }

        public Task<string> ReadAllTextAsync()
        {
            return File.ReadAllTextAsync(Path);
        }

        public Task WriteAllTextAsync(string contents)
        {
            return File.WriteAllTextAsync(Path, contents);
        }

        public Task RenameAsync(string newName, NameCollisionOption collisionOption = NameCollisionOption.FailIfExists)
        {
            var target = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), newName);
            if (File.Exists(target) && collisionOption == NameCollisionOption.GenerateUniqueName)
            {
                target = FileSystemFolder.UniqueName(target);
            }
            File.Move(Path, target, collisionOption == NameCollisionOption.ReplaceExisting);
            Path = target;
            return Task.CompletedTask;
        }
    }
}
