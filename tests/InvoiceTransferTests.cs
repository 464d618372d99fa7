using System;
using System.IO;
using System.Reflection;
using System.Text;
using RepInterFace;
using TransData;
using Xunit;

// The invoice transfer tool (LoginQueryStartUp + TransData): DealData as the launcher and the former-years window call
// it, with the tax card stand-in. A method that names a WPF type (MessageBox) does not load here, so
// these tests stop before the database writes and isFirstTimeEnterSystem.
public class InvoiceTransferTests
{
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "transfer" + Guid.NewGuid().ToString("N"));
    static readonly MemoryStream Log = new MemoryStream();

    static InvoiceTransferTests()
    {
        Directory.CreateDirectory(Dir);
        DealData.myStreamWriter = new StreamWriter(Log);   // the shared log that InitializeLog opens
    }

    static SBInvoice Card(string xml)
    {
        string file = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(file, xml);
        SBInvoice card = new SBInvoiceDevice(file);
        card.ConnectKP();
        return card;
    }

    static string Logged() => Encoding.UTF8.GetString(Log.ToArray());

    [Theory]
    [InlineData("<Device RetCode='1'/>", "1", "连接金税卡成功！")]
    [InlineData("<Device RetCode='1003'/>", "1003", "是金税卡忙，请稍候操作金税卡。")]
    public void ConnectionGivesTheCardsReturnCodeAndLogsIt(string card, string code, string message)
    {
        Assert.Equal(code, new DealData().IsConnectionGoldTaxCard(Card(card)));
        Assert.Contains(message, Logged());
    }

    [Fact]
    public void SyncDateIsRecordedAndReadBack()
    {
        File.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\Sale301.ini");
        DealData dealData = new DealData();
        MethodInfo startDate = typeof(DealData).GetMethod("GetStartDate", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(DateTime.Now.ToString("yyyy") + "0101", startDate.Invoke(dealData, null));
        dealData.RecordNowDateToINI();
        Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), startDate.Invoke(dealData, null));
    }

    [Fact]
    public void CurrentYearSyncOfAnEmptyCardStopsAtTheFreightInvoices()
    {
        SBInvoice card = Card("<Device RetCode='1'/>");
        DealData dealData = new DealData();
        Assert.True(dealData.WriteSpecialCommonInvoiceData(card, false, false, ""));
        // Only a month that reaches its invoices counts as written, so the launcher's chain ends here.
        Assert.False(dealData.WriteFreightInvoiceData(card, false, false, ""));
        Assert.False(dealData.WriteMotorVehicleInvoiceData(card, false, false, ""));
        Assert.Contains("Month:12 No invoice data.", Logged());
    }

    [Fact]
    public void CurrentYearSyncSkipsTheMonthsBeforeTheLastSyncAndCountsThemWritten()
    {
        SBInvoice card = Card("<Device RetCode='1'><Invoice InvKind='0' Month='0'/><Invoice InvKind='11' Month='0'/><Invoice InvKind='12' Month='0'/></Device>");
        DealData dealData = new DealData();
        dealData.RecordNowDateToINI();
        Assert.True(dealData.WriteSpecialCommonInvoiceData(card, false, false, ""));
        Assert.True(dealData.WriteFreightInvoiceData(card, false, false, ""));
        Assert.True(dealData.WriteMotorVehicleInvoiceData(card, false, false, ""));
    }

    [Fact]
    public void MonthQueryRangeRunsFromTheFirstDaysStartToTheLastDaysEnd()
    {
        MethodInfo range = typeof(DealData).GetMethod("GetQueryTimeRange", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal("2024-3-01','2024-3-31  23:59:59.997", range.Invoke(new DealData(), new object[] { (short)3, "2024", true, false }));
    }

    [Fact]
    public void SystemLogKeepsTheDaysEarlierEntries()
    {
        string file = Directory.GetCurrentDirectory() + "\\log\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
        File.Delete(file);
        new MainForm.SystemLog().WriteLogFile("first;");
        new MainForm.SystemLog().WriteLogFile("second;");
        Assert.Equal("first;second;", File.ReadAllText(file));
        File.Delete(file);
    }

    [Fact]
    public void FormerYearsImportNeedsAFolderAndPointsTheCardAtIt()
    {
        SBInvoice card = Card("<Device RetCode='1'/>");
        DealData dealData = new DealData();
        Assert.False(dealData.WriteSpecialCommonInvoiceData(card, false, true, ""));
        string folder = Path.Combine(Dir, "former");
        Assert.True(dealData.WriteSpecialCommonInvoiceData(card, false, true, folder));
        Assert.Equal(folder, card.XMLFilePath);
        Assert.True(Directory.Exists(folder));
    }
}
