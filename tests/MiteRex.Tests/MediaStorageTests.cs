/*
 * Tests the media store against real files: a picture is saved as a PNG of its centred square, and
 * images and videos added to the store raise change events, come back after Init reloads the store
 * and lose their files when removed. Both tests use the one MediaStorage.Instance, so its lists
 * and subscribers are shared. The video part needs ffmpeg on the PATH.
 */
using MiteRex.Model;
using MiteRex.Model.Media;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

public class MediaStorageTests
{
    private static readonly MediaStorage Storage = MediaStorage.Instance;

    /// <summary>A picture of three bands, red, green and blue, across its longer side.</summary>
    private static FileInfo Bands(int width, int height)
    {
        string file = Path.Combine(Path.GetTempPath(), "bands-" + Guid.NewGuid() + ".png");
        using (var bitmap = new Bitmap(width, height))
        {
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                {
                    // Bands run along the longer side; for 30×10, band = 3 * x / 30 gives red for
                    // x 0–9, lime for 10–19 and blue for 20–29, so the centred 10×10 square is all
                    // lime.
                    int band = width > height ? 3 * x / width : 3 * y / height;
                    bitmap.SetPixel(x, y, band == 0 ? Color.Red : band == 1 ? Color.Lime : Color.Blue);
                }
            bitmap.Save(file);
        }
        return new FileInfo(file);
    }

    [Theory]
    [InlineData(30, 10)]
    [InlineData(10, 30)]
    public void APictureIsCutToItsCentredSquare(int width, int height)
    {
        FileInfo source = Bands(width, height);
        ImageItem item = Storage.CreateImageItem(source);
        using (var saved = new Bitmap(item.FilePath))
        {
            // The square's side is the shorter side, 10 in both cases, and both corners being lime
            // proves the crop was centred.
            Assert.Equal(new Size(10, 10), saved.Size);
            Assert.Equal(Color.Lime.ToArgb(), saved.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), saved.GetPixel(9, 9).ToArgb());
        }
        // The saved file is named by the item's Id, with .png, in media/image under the base
        // directory.
        Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "media", "image", item.Id + ".png"), item.FilePath);
        File.Delete(item.FilePath);
        source.Delete();
    }

    [Fact]
    public void AddedMediaIsAnnouncedListedAfterARestartAndRemoved()
    {
        string action = null;
        object changed = null;
        Action<string, object, int, int> listener = (a, item, w, h) => { action = a; changed = item; };
        Storage.MediaChangeEvent += listener;
        FileInfo picture = Bands(12, 12);
        string video = Path.Combine(Path.GetTempPath(), "clip-" + Guid.NewGuid() + ".mp4");
        try
        {
            ImageItem image = Storage.CreateImageItem(picture);
            Storage.AddImage(image);
            Assert.Equal("add", action);
            Assert.Same(image, changed);
            Assert.Contains(image, Storage.ImageList);

            // Builds a one-second 64×48 test clip; WaitForExit makes sure the file is complete
            // before the store copies it.
            Process.Start(new ProcessStartInfo("ffmpeg", $"-nostdin -loglevel error -f lavfi -i testsrc=duration=1:size=64x48:rate=5 -pix_fmt yuv420p \"{video}\"") { UseShellExecute = false }).WaitForExit();
            VideoItem clip = Storage.CreateVideoItem(new FileInfo(video));
            Assert.Equal(File.ReadAllBytes(video), File.ReadAllBytes(clip.FilePath));
            using (var cover = new Bitmap(clip.ImageCover))
                Assert.Equal(new Size(64, 48), cover.Size);
            Storage.AddVideo(clip);

            // Init reloads the lists, so items are matched by Id and paths rather than by
            // reference, and the reloaded objects are the ones removed below.
            Storage.Init();
            Assert.Contains(Storage.ImageList, i => i.Id == image.Id && i.FilePath == image.FilePath);
            Assert.Contains(Storage.VideoList, v => v.Id == clip.Id && v.FilePath == clip.FilePath && v.ImageCover == clip.ImageCover);

            ImageItem listed = Storage.ImageList.First(i => i.Id == image.Id);
            Storage.RemoveImage(listed);
            Assert.Equal("remove", action);
            Assert.DoesNotContain(listed, Storage.ImageList);
            Assert.False(File.Exists(image.FilePath));

            VideoItem listedClip = Storage.VideoList.First(v => v.Id == clip.Id);
            Storage.RemoveVideo(listedClip);
            Assert.False(File.Exists(clip.FilePath));
            Assert.False(File.Exists(clip.ImageCover));
        }
        finally
        {
            // The store is a shared singleton, so the listener is removed even when an assertion
            // fails.
            Storage.MediaChangeEvent -= listener;
            picture.Delete();
            File.Delete(video);
        }
    }
}
