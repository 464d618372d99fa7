/*
 * Wraps the data-access and logging helpers used during invoice export: OleDb queries against an
 * external database path, SQLite lookups against the configured database, a DES-to-Base64 string
 * encoder, and timestamped log lines written through a shared log writer. CheckTaxCode depends on
 * QueryOleDb and treats its null result as failure, while the version and revision readers go
 * through SqliteHelper instead. Both log methods flush after every write, so each call's line
 * reaches the log before returning.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Data.OleDb;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using FormerYearsInvoiceManagement;
using RepInterFace;


namespace InvoiceExport
{
  internal partial class DataSyncer
  {
    public static object SharedState;

    private int entryCounter;

    private string TaxRate;

    private int callCount;

    private List<string> errorMessages;

    private List<string> logLines;

    private List<string> sourceDates;

    /// <summary>
    /// Imports the C runtime's floating-point control-word routine; SetFloatControl is its only
    /// caller here.
    /// </summary>
    [DllImport("msvcr120.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
    public static extern int ControlFp(int newControl, int mask);

    [DllImport("XXFP_HXM_TO_XML.dll", EntryPoint = "XXFP_HXM_TO_XML")]
    private static extern void XXFP_HXM_TO_XML(char[] data);

    [MethodImpl(MethodImplOptions.NoInlining)]
    private DataTable QueryOleDb(string sql, string connectionString)
    {
      try
      {
        using (OleDbConnection connection = new OleDbConnection(connectionString))
        {
          if (connection.State == ConnectionState.Closed)
          {
            connection.Open();
          }
          else if (connection.State == ConnectionState.Broken || connection.State == ConnectionState.Open)
          {
            connection.Close();
            connection.Open();
          }
          OleDbCommand command = new OleDbCommand(sql, connection);
          OleDbDataAdapter adapter = new OleDbDataAdapter(command);
          DataSet dataSet = new DataSet();
          adapter.Fill(dataSet);
          return dataSet.Tables[0];
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ResourceStrings.StringTable.P2jajGuC7a(26544) + ex.Message);
        return null;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string CleanCode(string code)
    {
      string cleaned = code;
      if (code.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(3966)) > -1)
      {
        cleaned = code.Replace(ResourceStrings.StringTable.P2jajGuC7a(3966), ResourceStrings.StringTable.P2jajGuC7a(3972));
      }
      if (code.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(3980)) > -1)
      {
        cleaned = cleaned.Replace(ResourceStrings.StringTable.P2jajGuC7a(3980), "");
      }
      return cleaned;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void SetFloatControl()
    {
      DataSyncer.ControlFp(589855, 1048575);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private string EncryptDes(string plainText)
    {
      string keyText = ResourceStrings.StringTable.P2jajGuC7a(36090);
      string ivText = ResourceStrings.StringTable.P2jajGuC7a(36110);
      try
      {
        byte[] keyBytes = Encoding.ASCII.GetBytes(keyText);
        byte[] ivBytes = Encoding.ASCII.GetBytes(ivText);
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        MemoryStream memory = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memory, des.CreateEncryptor(keyBytes, ivBytes), CryptoStreamMode.Write);
        StreamWriter writer = new StreamWriter(cryptoStream);
        writer.Write(plainText);
        // The writer is flushed before FlushFinalBlock so all text reaches the cipher before the
        // final padded block is written.
        writer.Flush();
        cryptoStream.FlushFinalBlock();
        writer.Flush();
        // GetBuffer can return spare capacity beyond the written data, so the length is capped at
        // memory.Length.
        return Convert.ToBase64String(memory.GetBuffer(), 0, (int) memory.Length);
      }
      catch (Exception ex)
      {
        string message = ex.Message;
        return message;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool CheckTaxCode(SBInvoice invoice, string databasePath, bool skipCheck)
    {
      bool result = true;
      if (!skipCheck)
      {
        DealINI ini = new DealINI(ConstDefinition.configdateINIDirectory);
        string connectionString = ResourceStrings.StringTable.P2jajGuC7a(26562) + databasePath + ResourceStrings.StringTable.P2jajGuC7a(26656);
        connectionString += ResourceStrings.StringTable.P2jajGuC7a(26726);
        if (ini.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5164), ResourceStrings.StringTable.P2jajGuC7a(5186)) == ResourceStrings.StringTable.P2jajGuC7a(1106))
        {
          string sql = ResourceStrings.StringTable.P2jajGuC7a(26800);
          DataTable table = QueryOleDb(sql, connectionString);
          // A failed or empty query returns false without showing a message, unlike the two checks
          // below.
          if (table == null || table.Rows.Count == 0)
          {
            return false;
          }
          // Column 1 of the first row is compared with invoice.TaxCode; an empty value and a
          // mismatch each show their own message and yield false.
          string taxCode = table.Rows[0][1].ToString();
          if (taxCode.Equals(string.Empty))
          {
            MessageBox.Show(ResourceStrings.StringTable.P2jajGuC7a(26932));
            result = false;
          }
          else if (taxCode != invoice.TaxCode)
          {
            MessageBox.Show(ResourceStrings.StringTable.P2jajGuC7a(26982));
            result = false;
          }
        }
      }
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool RecordExists(DataTable dataTable, string fieldName, string fieldValue, string tableName, SQLiteConnection connection, SQLiteCommand command)
    {
      bool exists = false;
      string cmdText = ResourceStrings.StringTable.P2jajGuC7a(28830) + tableName + ResourceStrings.StringTable.P2jajGuC7a(28876) + fieldName + ResourceStrings.StringTable.P2jajGuC7a(25598) + fieldValue + ResourceStrings.StringTable.P2jajGuC7a(3966);
      command = new SQLiteCommand(cmdText, connection);
      // ExecuteScalar returns null only when the query yields no rows; a row whose first column is
      // database NULL returns DBNull, which counts as existing.
      object scalar = ((DbCommand) command).ExecuteScalar();
      if (scalar != null)
      {
        exists = true;
      }
      else
      {
        exists = false;
      }
      return exists;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private short GetInvoiceVersion(SBInvoice invoice, string key)
    {
      string sql = ResourceStrings.StringTable.P2jajGuC7a(36130);
      DataTable table = SqliteHelper.query(sql, ConstDefinition.dbName);
      // Column 1 of the first row is parsed as a 16-bit value; an empty result throws on Rows[0],
      // and text outside -32768..32767 or non-numeric text throws in Convert.
      return Convert.ToInt16(table.Rows[0][1].ToString());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private short GetInvoiceRevision(SBInvoice invoice, string key)
    {
      string sql = ResourceStrings.StringTable.P2jajGuC7a(36208);
      DataTable table = SqliteHelper.query(sql, ConstDefinition.dbName);
      return Convert.ToInt16(table.Rows[0][1].ToString());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WriteTypedLog(short first, short second, bool flag, short typeCode, int count)
    {
      string text = "";
      string text2 = "";
      if (typeCode == 0)
      {
        text2 = ResourceStrings.StringTable.P2jajGuC7a(27844);
      }
      if (typeCode == 2)
      {
        text2 = ResourceStrings.StringTable.P2jajGuC7a(27850);
      }
      if (typeCode == 11)
      {
        text2 = ResourceStrings.StringTable.P2jajGuC7a(27856);
      }
      if (typeCode == 12)
      {
        text2 = ResourceStrings.StringTable.P2jajGuC7a(27862);
      }
      string text3 = text;
      text = text3 + ResourceStrings.StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + ResourceStrings.StringTable.P2jajGuC7a(3996);
      // The line holds first, second, the label and count in that order, after the timestamp
      // prefix.
      text = string.Concat(text, first.ToString(), ResourceStrings.StringTable.P2jajGuC7a(27814), second.ToString(), ResourceStrings.StringTable.P2jajGuC7a(27888), text2, ResourceStrings.StringTable.P2jajGuC7a(27882), count.ToString());
      InvoiceExport2.InvoiceLogWriter.LogWriter.Write(text);
      InvoiceExport2.InvoiceLogWriter.LogWriter.Flush();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WriteResultLog(short code, short index, bool flag, bool finished, string message)
    {
      string text = "";
      text = text + ResourceStrings.StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + ResourceStrings.StringTable.P2jajGuC7a(3996);
      if (!finished)
      {
        if (code != 1)
        {
          string text2 = text;
          text = string.Concat(text2, ResourceStrings.StringTable.P2jajGuC7a(36286), index.ToString(), ResourceStrings.StringTable.P2jajGuC7a(27814), code.ToString(), ResourceStrings.StringTable.P2jajGuC7a(36324));
        }
        else
        {
          text = text + ResourceStrings.StringTable.P2jajGuC7a(36286) + index.ToString() + ResourceStrings.StringTable.P2jajGuC7a(36302);
        }
      }
      else
      {
        text = text + ResourceStrings.StringTable.P2jajGuC7a(36342) + code.ToString() + ResourceStrings.StringTable.P2jajGuC7a(36324);
      }
      InvoiceExport2.InvoiceLogWriter.LogWriter.Write(text);
      InvoiceExport2.InvoiceLogWriter.LogWriter.Flush();
    }
  }
}
