using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DRASATRA.Common.Model;
using DRASATRA.RegCodeClassLibrary;
using Xunit;

// RegCodeClass. Its paths are Windows paths (it splits on '\'); here a "folder\name" path is a
// file of that name, which keeps every read and write consistent. Settings: tests/app.config.
public class RegCodeTests
{
    readonly string T = Directory.CreateTempSubdirectory().FullName;

    string Put(string name, string text)
    {
        string path = Path.Combine(T, "R") + "\\" + name;
        File.WriteAllText(path, text);
        return path;
    }

    static RegisterCodeModel Mod(string version, string sd = "") => new RegisterCodeModel { FileVersionNumber = version, SD_Number = sd };

    [Fact]
    public void ParsesBothFileForms()
    {
        var plain = RegCodeClass.ParseRegisterFile(Put("12.k.j", "head\r\n1 2 3 4 5 6 HX7 H D"));
        Assert.Equal(("12", "HX7", "HD"), (plain.FileVersionNumber, plain.FileVersionHXNumber, plain.HD));

        Put("RF_HX\\5.k.j", " HX9 \r\n");
        var sd = RegCodeClass.ParseRegisterFile(Put("KP60JS\\5.k.j", "sd_number=1\r\n"));
        Assert.Equal(("5", "HX9"), (sd.FileVersionNumber, sd.FileVersionHXNumber));
        Put("RF_HX.txt", " HX8 \r\n");
        Assert.Equal("HX8", RegCodeClass.ParseRegisterFile(Put("6.k.j", "sd_number=1\r\n")).FileVersionHXNumber);
    }

    [Fact]
    public void ReadsEveryCodeFileOfAFolderAndSkipsUnreadableOnes()
    {
        Put("12.k.j", "a\r\n");
        Put("13.k.j", "b\r\n");
        Put("14.k.j", "no line end");
        Put("RF_HX.txt", "HX\r\n");
        Assert.Equal(new[] { "12", "13" }, RegCodeClass.GetRegCodeInfoFromLocal(T).Select(m => m.FileVersionNumber).OrderBy(v => v));
    }

    [Fact]
    public void FindsTheNewestCodeFileAndTheRFHXAndKP60JSFiles()
    {
        Put("1.k.j", "a\r\n");
        Thread.Sleep(50);
        string newest = Put("2.k.j", "b\r\n");
        Assert.Equal(newest, RegCodeClass.GetLatestRegFile(T));
        Assert.Equal("", RegCodeClass.GetLatestRegFile(Directory.CreateTempSubdirectory().FullName));

        string rfhx = Put("RF_HX.txt", "HX");
        string kp60 = Put("KP60JS.txt", "x");
        var rfhxList = RegCodeClass.GetRFHXFilePathList(new[] { rfhx, newest });
        Assert.Equal(new[] { rfhx }, rfhxList);
        Assert.Equal(new[] { kp60 }, RegCodeClass.GetKP60JSFilePathList(rfhxList));
    }

    [Fact]
    public void ServerModelsMissingLocallyAboveTheVersionFilterAreDownloaded()
    {
        var missing = RegCodeClass.ContrastLocalAndServerRegInfo(new List<RegisterCodeModel> { Mod("2"), Mod("4") }, new List<RegisterCodeModel> { Mod("2"), Mod("3"), Mod("5") });
        Assert.Equal(new[] { "3", "5" }, missing.Select(m => m.FileVersionNumber));
        // VersionFilter is 3: only versions above it
        Assert.Equal(new[] { "5" }, RegCodeClass.GetRegFileInfoNeedDownload(missing).Select(m => m.FileVersionNumber));
    }

    [Fact]
    public void DownloadedFilesAreWrittenWithRFHXAndAFailureDoesNotStopTheRest()
    {
        string data = Guid.NewGuid().ToString();
        var good = new RegisterCodeModel { FileVersionNumber = "6", FileVersionHXNumber = "HX6", SD_Number = "sd", FileBinaryData = data.Select(c => (byte)c).ToArray(), DownLoad = true };
        var broken = new RegisterCodeModel { FileVersionNumber = "7" };   // no SD_Number: both tries throw
        Assert.Equal("", RegCodeClass.DownloadResultProcess(new List<RegisterCodeModel> { broken, good }));
        // RegisterCodeFilePath is "RegCode"
        Assert.Equal(data, File.ReadAllText("RegCode\\6.k.j"));
        Assert.Equal("HX6", File.ReadAllText("RegCode\\RF_HX.txt"));
        Assert.Equal((true, false), (good.FileIsExsit, good.DownLoad));

        var sdPath = RegCodeClass.WriteBinaryFile(new RegisterCodeModel { FileVersionNumber = "8", SD_Number = "a\\b", FileBinaryData = new byte[] { 1 } }, Path.Combine(T, "D") + "\\");
        Assert.True(File.Exists(Path.Combine(T, "D") + "\\8.k.j"));
        Assert.False(File.Exists(Path.Combine(T, "D") + "\\RF_HX.txt") || sdPath.FileIsExsit);
    }

    [Fact]
    public void DropsModelsWithAKP60JSLengthSDNumber()
    {
        var kept = RegCodeClass.RemoveKP60JSRegCodeMod(new List<RegisterCodeModel> { Mod("1", new string('x', 149)), Mod("2", new string('x', 150)) });
        Assert.Equal(new[] { "1" }, kept.Select(m => m.FileVersionNumber));
    }

    [Fact]
    public void StatusRulesAtTheirEdges()
    {
        string Status(string version, DateTime created) =>
            RegCodeClass.GetRegisterCodeStatus(new RegisterCodeModel { FileVersionNumber = version, CreateDate = created.ToString() });
        Assert.Equal("Error", Status("0", DateTime.Now));
        Assert.Equal("Invalid", Status("1", DateTime.Now));   // 20 days after its fixed date in 2013
        Assert.Equal("Normal", Status("2", DateTime.Now.AddDays(-362)));
        Assert.Equal("Invalid", Status("2", DateTime.Now.AddDays(-363)));
    }

    [Fact]
    public void ReadsAnXmlConfigValue()
    {
        string path = Put("config.xml", "<config><reg><VersionFilter>5</VersionFilter></reg></config>");
        Assert.Equal("5", RegCodeClass.GetXMLConfig(path, "VersionFilter"));
        Assert.Equal("", RegCodeClass.GetXMLConfig(path, "Missing"));
        Assert.Equal("", RegCodeClass.GetXMLConfig(path + ".none", "VersionFilter"));
    }
}
