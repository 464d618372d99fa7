/*
 * Helpers for the syncing class that read invoice counts, locate database and XML files, and
 * decrypt invoice data. SumInvoiceCounts reads Count from an invoice object once for each year and
 * month in a range, after setting that object's kind, year and month. DecryptInvoiceData gets a
 * byte list from an XML record through FindXmlValue, which saves the file and may remove the
 * matched record. It then passes the bytes as a string to the invoice object's Decrypt. Both
 * record checks build their SQLite connection string through BuildConnectionString and query it
 * through QueryDataTable.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using Microsoft.Win32;
using InvoiceExport2;
using ResourceStrings;

namespace InvoiceExport
{
    partial class DataSyncer
    {
        /// <summary>
        /// Sums Count over every year and month selected from the range. The first four characters
        /// of each date are the year and the next two are the month. For example, start 202311 and
        /// end 202402 with both flags false give 2023-11, 2023-12, 2024-01 and 2024-02, so there
        /// are four reads. If the start year is after the end year, the result is 0.
        /// </summary>
        private int SumInvoiceCounts(RepInterFace.SBInvoice invoice, string startDate,
            string endDate, InvoiceLogWriter logWriter, bool currentMonthOnly, bool allMonths, string unused, short invKind)
        {
            int total = 0;

            short startYear = Convert.ToInt16(startDate.Substring(0, 4));
            short endYear = Convert.ToInt16(endDate.Substring(0, 4));
            short startMonth = Convert.ToInt16(startDate.Substring(4, 2));
            short endMonth = Convert.ToInt16(endDate.Substring(4, 2));

            invoice.InvKind = invKind;

            for (short y = startYear; y <= endYear; y++)
            {
                invoice.Year = y;
                for (short m = 1; m <= 12; m++)
                {
                    // With currentMonthOnly set, every year in the range takes months 1 up to the
                    // month in characters 4–5 of CardTime, and the start and end months are
                    // ignored.
                    if (currentMonthOnly)
                    {
                        if (m > Convert.ToInt16(invoice.CardTime.Substring(4, 2)))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // With allMonths set, all twelve months of every year are counted.
                        // Otherwise only the first and last years are trimmed to the start and end
                        // months.
                        if (!allMonths)
                        {
                            if (y == startYear && m < startMonth)
                            {
                                continue;
                            }
                            if (y == endYear && m > endMonth)
                            {
                                continue;
                            }
                        }
                    }

                    invoice.Month = m;

                    // Count is read only after Year and Month have been assigned for this step, so
                    // each read matches that year and month.
                    total += invoice.Count;
                }
            }

            return total;
        }
        
        private string BuildConnectionString(bool useGivenPath, string path, int mode)
        {
            string tmpstr = "";

            // When no path is given, the path argument is replaced by the registry key's default
            // value plus a fixed suffix. That key and its default value must exist.
            if (!useGivenPath)
            {
                RegistryKey retKey = Registry.LocalMachine.OpenSubKey(StringTable.Get(5776));
                path = retKey.GetValue("").ToString() + StringTable.Get(27166);
                retKey.Close();
            }


            tmpstr = StringTable.Get(26562) + path + StringTable.Get(26656);

            // Only mode 0 appends the extra segment.
            if (mode == 0)
            {
                tmpstr += StringTable.Get(26726);
            }

            return tmpstr;
        }
        
        /// <summary>  
        /// 查找指定标签的XML节点值
        /// </summary>  
        /// <param name="xmlPath">XML文件路径</param>  
        /// <param name="parentName">父节点名字</param> 
        /// <param name="firstName">第一个匹配节点名字</param> 
        /// <param name="secondName">第二个匹配节点名字</param> 
        /// <param name="targetName">要取值的节点名字</param> 
        /// <param name="firstValue">第一个匹配节点的值</param> 
        /// <param name="secondValue">第二个匹配节点的值</param> 
        /// <returns>找到的节点值，未找到时为空字符串</returns>  
        private string FindXmlValue(string xmlPath, string parentName, string firstName, string secondName,
            string targetName, string firstValue, string secondValue)
        {
            string reStr = "";
            bool IsBreak = false;
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the loader from fetching external resources that the XML
            // refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);

            XmlNode root = xmlDoc.SelectSingleNode(StringTable.Get(39180));

            // Every child of the document element is cast to XmlElement, so the file is expected
            // to hold only element children there.
            foreach (XmlElement xe in xmlDoc.DocumentElement.ChildNodes)
            {

                if (string.Compare(xe.Name, parentName, true) == 0)
                {
                    // The target value is taken only once two matches have been counted among the
                    // earlier siblings. So the target node must come after both matching nodes in
                    // document order, and two matches of the same name also reach the count.
                    int nStr = 0;
                    foreach (XmlElement xe2 in xe.ChildNodes)
                    {
                        if (string.Compare(xe2.Name, firstName, true) == 0 && string.Compare(xe2.InnerText, firstValue, true) == 0)
                        {
                            nStr++;
                        }

                        if (string.Compare(xe2.Name, secondName, true) == 0 && string.Compare(xe2.InnerText, secondValue, true) == 0)
                        {
                            nStr++;
                        }

                        if (string.Compare(xe2.Name, targetName, true) == 0 && nStr == 2)
                        {
                            reStr = xe2.InnerText;

                            // For this one target name the whole matched parent record is removed,
                            // so the record can be read only once.
                            if (targetName == StringTable.Get(39192))
                            {
                                root.RemoveChild(xe); 
                            }

                            IsBreak = true;
                            break;
                        }
                    }
                    if (IsBreak)
                    {
                        break;
                    }
                }
            }
            // The file is saved even when nothing was found or removed.
            xmlDoc.Save(xmlPath);
            return reStr;
        }

        private void BackupFile(string sourceFile, string targetDirectory)
        {
            //如果不存在，则新建目录
            if (!Directory.Exists(targetDirectory))
            {
                Directory.CreateDirectory(targetDirectory);
            }

            //如果源文件存在，则复制到指定目录并覆盖
            if (System.IO.File.Exists(sourceFile))
            {
                try
                {
                    // The backup always goes to the same file name that DecryptInvoiceData later
                    // reads from its own directory. A failed copy is ignored, but a failed
                    // directory creation is not.
                    System.IO.File.Copy(sourceFile, targetDirectory + StringTable.Get(39208), true);
                }
                catch
                {
                    //文件备份失败则捕获不处理
                }
            }
        }

        private void DeleteIfExists(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
        }
        
        private string DecryptInvoiceData(RepInterFace.SBInvoice invoice, string deviceNumber, int recordIndex,
            string result, string resultNodeName, string unused)
        {
            string byteStr = "";

            string strv = System.AppDomain.CurrentDomain.BaseDirectory + StringTable.Get(39278);

            // The current time is formatted, encrypted and passed to Decrypt along with the bytes.
            string timeStr = System.DateTime.Now.ToString(StringTable.Get(39340));

            string encryptedTime = EncryptDes(timeStr);
            
            string DecryptedString = FindXmlValue(strv + StringTable.Get(39208), StringTable.Get(39356),
                StringTable.Get(39376), StringTable.Get(39388), resultNodeName, deviceNumber, recordIndex.ToString());

            string[] strBytes; 
            // The stored value is a list of decimal bytes joined by '+'; for example "12+255+7"
            // gives the bytes 12, 255 and 7. A value without '+' is not parsed, including an empty
            // one when no record is found, and becomes a single zero byte instead. Any part
            // outside 0–255 makes Convert.ToByte throw.
            strBytes = DecryptedString.Split(new char[] { '+' });

            byte[] bytes;

            if (strBytes.Length > 1)
            {
                bytes = new byte[strBytes.Length];
                for (int k = 0; k < strBytes.Length; k++)
                {
                    bytes[k] = Convert.ToByte(strBytes[k]);
                }
            }
            else
            {
                bytes = new byte[1];
                bytes[0] = 0;
            }

            foreach (byte b in bytes)
            {
                string xxxx = string.Format(StringTable.Get(39400), b);
                // One-character results get a prefix, so small byte values are written with more
                // than one character.
                if (xxxx.Length == 1)
                {
                    xxxx = StringTable.Get(1106) + xxxx;
                }

                byteStr += xxxx;
            }

            try
            {
                // SetFloatControl is called both before and after Decrypt, so the decrypt call
                // sits between the two.
                SetFloatControl();

                invoice.Decrypt(deviceNumber, recordIndex, byteStr, encryptedTime);

                SetFloatControl();
            }
            catch (Exception ex)
            {
                // If Decrypt throws, the message is shown and RetCode is still checked below.
                MessageBox.Show(ex.Message);
            }

            try
            {
                // Only return code 1 replaces the result. Codes 3001–3003 leave it unchanged
                // without a message, and any other code shows a message. In every case except 1,
                // the caller's value is returned.
                if (invoice.RetCode == 1)
                {
                    result = invoice.DecryptedString;
                }
                else if (invoice.RetCode != 3001 && invoice.RetCode != 3002 &&
                           invoice.RetCode != 3003)
                {
                    MessageBox.Show(StringTable.Get(39414));
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.Get(39434) + ex.Message);
            }

            return result;
        }
        
        /// <summary>
        /// 将文本写入当前目录下的日志文件
        /// </summary>
        /// <param name="text">要写入的文本</param>
        private void WriteLogFile(string text)
        {
            // The log is placed in the current working directory, not in the application's base
            // directory. Opening with false overwrites the file, so each call leaves only its own
            // text.
            String currentPath = System.IO.Directory.GetCurrentDirectory() + StringTable.Get(39456);

            //创建log

            StreamWriter txtWriter = new StreamWriter(currentPath, false); //返回write流对象

            txtWriter.WriteLine(text);

            txtWriter.Close();  //关闭流
          
        }

        /// <summary>  
        /// 判断数据库中是否存在注册记录。
        /// </summary>
        /// <param name="SellerTaxpayerId">机构纳税人识别码</param>
        private bool HasRegistrationRecord(bool unused, string SellerTaxpayerId)
        {
            bool IsoK = true;

            string sQLStr = StringTable.Get(31508);

            // The taxpayer id is passed as a given path, so the registry is skipped and the id
            // becomes the path part of the connection string, with the mode 0 segment added.
            string connectionString = BuildConnectionString(true, SellerTaxpayerId, 0);

            DataTable table = QueryDataTable(sQLStr, connectionString);

            // The result is false only when the query returns no rows; one or more rows give true.
            if (table.Rows.Count == 0)
            {
                IsoK = false;
            }

            return IsoK;
        }

        /// <summary>  
        /// 判断数据库中是否存在激活记录。
        /// </summary>
        /// <param name="SellerTaxpayerId">机构纳税人识别码</param>
        private bool HasActivationRecord(bool unused, string SellerTaxpayerId)
        {
            bool IsoK = true;

            // This works the same way as the registration check but runs a different query against
            // the same taxpayer-id database.
            string sQLStr = StringTable.Get(31626);

            string connectionString = BuildConnectionString(true, SellerTaxpayerId, 0);

            DataTable table = QueryDataTable(sQLStr, connectionString);

            if (table.Rows.Count == 0)
            {
                IsoK = false;
            }

            return IsoK;
        }
    }
}
