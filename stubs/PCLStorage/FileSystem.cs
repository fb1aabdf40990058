// Stand-in for PCLStorage (not served by NuGet): written from the app's calls, over System.IO.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// Only these two members exist here, whereas PCLStorage's enum also offers GenerateUniqueName
    /// and FailIfExists.
    /// </summary>
    public enum CreationCollisionOption
    {
        ReplaceExisting,
        OpenIfExists
    }

    /// <summary>
    /// PCLStorage also has GenerateUniqueName and FailIfExists here.
    /// </summary>
    public enum NameCollisionOption
    {
        ReplaceExisting
    }

    public interface IFile
    {
        string Name { get; }

        string Path { get; }

        /// <summary>
        /// These are interface members here, whereas PCLStorage provides both as extension methods
        /// on IFile.
        /// </summary>
        Task<string> ReadAllTextAsync();

        Task WriteAllTextAsync(string contents);

        Task RenameAsync(string newName, NameCollisionOption collisionOption);
    }

    public interface IFolder
    {
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    /// <summary>
    /// A folder of the file system.
    /// </summary>
    public class FileSystemFolder : IFolder
    {
        private readonly string _path;

        public FileSystemFolder(string path)
        {
            _path = path;
            Directory.CreateDirectory(path);
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = Path.Combine(_path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
            {
                File.WriteAllText(path, string.Empty);
            }
            return Task.FromResult<IFile>(new FileSystemFile(path));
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

        public Task RenameAsync(string newName, NameCollisionOption collisionOption)
        {
            var target = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), newName);
            File.Move(Path, target, collisionOption == NameCollisionOption.ReplaceExisting);
            Path = target;
            return Task.CompletedTask;
        }
    }
}
