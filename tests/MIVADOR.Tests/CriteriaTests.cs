/*
 * Tests Criteria, which evaluates a source path asynchronously into a CriteriaInfo with a size
 * text and a validity flag. The cases are a folder, a wildcard, a single file and missing paths,
 * plus a path change, after which only the newest evaluation counts.
 */
using System.IO;
using System.Threading.Tasks;
using MIVADOR.Resources;
using MIVADOR.ViewModel;
using Xunit;

namespace MIVADOR.Tests
{
    public class CriteriaTests
    {
        [Fact]
        public async Task SourceInfoGivesSizeAndFileCountOrNotFound()
        {
            string folder = TestFolders.Create();
            File.WriteAllBytes(Path.Combine(folder, "a.txt"), new byte[1500]);
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllBytes(Path.Combine(folder, "sub", "b.txt"), new byte[700]);
            File.WriteAllBytes(Path.Combine(folder, "c.log"), new byte[3000]);

            Criteria all = new Criteria(folder);
            // The folder count includes subfolders: 1500 + 700 + 3000 = 5200 bytes, shown as 5 KB,
            // in 3 files; a folder's PathUNC gets a trailing separator.
            Assert.Equal("5 KB, 3 " + Strings.IDS_FILE_PL, (await all.EvaluatingPathInfo.ResultAsync).Info);
            Assert.Equal(folder + Path.DirectorySeparatorChar, all.PathUNC);

            Criteria text = new Criteria(Path.Combine(folder, "*.txt"));
            // The wildcard also reaches sub and matches a.txt and sub/b.txt, 2200 bytes shown as 2
            // KB; c.log is left out.
            Assert.Equal("2 KB, 2 " + Strings.IDS_FILE_PL, (await text.EvaluatingPathInfo.ResultAsync).Info);

            Criteria file = new Criteria(Path.Combine(folder, "sub", "b.txt"));
            // A single file under one KB is shown in bytes, with no file count.
            Assert.Equal("700 Bytes", (await file.EvaluatingPathInfo.ResultAsync).Info);

            Criteria missing = new Criteria(Path.Combine(folder, "missing.txt"));
            CriteriaInfo missingInfo = await missing.EvaluatingPathInfo.ResultAsync;
            Assert.False(missingInfo.Valid);
            Assert.Equal(Strings.IDS_CRITERIA_NOTFOUND, missingInfo.Info);

            Criteria missingFolder = new Criteria(Path.Combine(folder, "missing", "a.txt"));
            Assert.False((await missingFolder.EvaluatingPathInfo.ResultAsync).Valid);
        }

        [Fact]
        public async Task ChangedPathKeepsTheNewestEvaluationAndLaterCredentials()
        {
            string large = TestFolders.Create();
            // There are enough files to keep the first evaluation running while the path changes;
            // the small path is never created.
            for (int i = 0; i < 3000; i++)
                File.WriteAllText(Path.Combine(large, i + ".txt"), "");
            string small = Path.Combine(TestFolders.Create(), "a.txt");

            Criteria criteria = new Criteria(large);
            Task<CriteriaInfo> older = criteria.EvaluatingPathInfo.ResultAsync;
            criteria.Path = small;
            criteria.CredentialsUserName = "alice";
            await older;
            await criteria.EvaluatingPathInfo.ResultAsync;
            // The stale evaluation's result overwrites neither the new path nor the user name set
            // after the change.
            Assert.Equal(small, criteria.PathUNC);
            Assert.Equal("alice", criteria.CredentialsUserName);

            criteria.CredentialsPassword.AppendChar('x');
            Criteria clone = (Criteria)criteria.Clone();
            clone.Path = large;
            await clone.EvaluatingPathInfo.ResultAsync;
            // The clone's path change and evaluation leave the original's password untouched.
            Assert.Equal(1, criteria.CredentialsPassword.Length);
        }
    }
}
