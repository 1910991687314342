/*
 * Checks that refreshing an image folder manager's cache twice neither doubles nor drops a
 * folder's count, both for image files on disk and for the embedded art.
 */
using System.IO;
using X2CharacterCreator;
using Xunit;

namespace PortraitCreator.Tests
{
    public class ImageFolderManagerTests
    {
        [Fact]
        public void ReloadingTheCacheKeepsEachFolderCount()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var hair = Path.Combine(root, "hair");
            Directory.CreateDirectory(hair);
            File.WriteAllBytes(Path.Combine(hair, "001.png"), new byte[0]);
            File.WriteAllBytes(Path.Combine(hair, "002.png"), new byte[0]);
            var files = new FileImageFolderManager();
            files.UpdateCachedData(root);
            files.UpdateCachedData(root);
            // The folder is deleted before its count is read, so the 2 can only come from what the
            // two refreshes left in the cache.
            Directory.Delete(root, true);
            Assert.Equal(2, files.GetFolderContentCount(hair));

            var embedded = new EmbeddedImageFolderManager();
            var eyes = ImageFolderManager.BuildPath(Gender.Male, Ethnicity.African, ImageLayer.Eyes, EyesColour.Brown);
            // The embedded manager is handed the same root, now deleted, and still counts 12 brown
            // eyes, so its count does not come from that folder.
            embedded.UpdateCachedData(root);
            embedded.UpdateCachedData(root);
            Assert.Equal(12, embedded.GetFolderContentCount(eyes));
        }
    }
}
