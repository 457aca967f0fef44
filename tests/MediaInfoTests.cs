using System.IO;
using System.Linq;
using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Utils;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    public class MediaInfoTests
    {
        [Fact]
        public void FirstMpegFileMakesAnMpegProjectThatRefusesOtherFormats()
        {
            using (var program = new TestProgram())
            {
                var project = program.Project;
                FileValidationFailedEventArgs refusal = null;
                project.FileValidationFailed += (s, e) => refusal = e;
                var text = Path.Combine(program.Folder, "notes.txt");
                File.WriteAllText(text, "not a video");

                Assert.False(project.AddFile(text));
                Assert.True(project.ProjectProperties.FirstFileDeterminesFormat);

                var mpg = program.Media("clip.mpg");
                Assert.True(project.AddFile(mpg));
                var p = project.ProjectProperties;
                Assert.Equal("MPEG 320x240 25 False", string.Format("{0} {1}x{2} {3} {4}", p.ProjectFormat, p.Width, p.Height, p.Framerate, p.FirstFileDeterminesFormat));
                Assert.Equal("Formato: MPEG   Largura: 320   Altura: 240", program.Status);
                Assert.Equal(mpg, project.ActiveItem.Source);

                var mp4 = program.Media("clip.mp4");
                Assert.False(project.AddFile(mp4));
                Assert.Equal("Format of this file 'MPEG-4' does not match the format of the project: MPEG", refusal.Reason);
                Assert.Equal(mp4, refusal.Source);
                Assert.False(project.AddFile(text));
                Assert.Equal(text, refusal.Source);
                Assert.Equal(new[] { mpg }, project.Files.Select(f => f.Source));
            }
        }

        [Fact]
        public void FirstMxfFileMakesAnMxfProject()
        {
            using (var program = new TestProgram())
            {
                var project = program.Project;
                Assert.True(project.AddFile(program.Media("clip.mxf")));
                var p = project.ProjectProperties;
                Assert.Equal("MXF 320x240 25", string.Format("{0} {1}x{2} {3}", p.ProjectFormat, p.Width, p.Height, p.Framerate));
                Assert.Equal("Formato: MXF   Largura: 320   Altura: 240", program.Status);
            }
        }

        [Fact]
        public void SourceFilesAreThePlaylistThenTheFilesItIndexes()
        {
            using (var program = new TestProgram())
            {
                var playlist = program.Media("refs.m3u8");
                var segment = program.Media("refs0.ts");
                Assert.Equal(new[] { playlist, segment }, program.Get<IMediaInfoExtractor>().GetSourceFiles(playlist));

                // one variant at the path it is listed under, one found beside the master playlist: each once
                var first = program.Media("refs.m3u8", "a.m3u8");
                var second = program.Media("refs.m3u8", "b.m3u8");
                var master = Path.Combine(program.Folder, "master.m3u8");
                File.WriteAllText(master, "#EXTM3U\n#EXT-X-STREAM-INF:BANDWIDTH=1\n" + first + "\n#EXT-X-STREAM-INF:BANDWIDTH=2\nb.m3u8\n");
                Assert.Equal(new[] { master, first.Replace('/', '\\'), second }, program.Get<IMediaInfoExtractor>().GetSourceFiles(master));
            }
        }

        [Fact]
        public void DpxAndCineonFilesTheLibraryCannotReadKeepTheirFormat()
        {
            using (var program = new TestProgram())
            {
                var extractor = program.Get<IMediaInfoExtractor>();
                var dpx = Path.Combine(program.Folder, "gone.dpx");
                Assert.Equal("DPX", extractor.GetInfo(dpx).Format);
                Assert.Equal("DPX", extractor.GetGeneralInfo(dpx).Format);
                Assert.Equal("Cineon", extractor.GetInfo(Path.Combine(program.Folder, "gone.cin")).Format);
            }
        }
    }
}
