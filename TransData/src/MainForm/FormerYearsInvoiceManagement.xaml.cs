/*
 * Backs a WPF user control that imports invoice data from a chosen folder and lists and deletes
 * stored invoice date ranges. Both import handlers create a COM invoice object, connect it, and
 * chain three DealData writes that must all succeed. They then disconnect and reset the
 * floating-point control word. RefreshListViewDateRecord reads issue dates from three tables,
 * groups them into runs of consecutive months and shows each run as a DataContent item.
 * CancelRecord turns the selected items back into month bounds for DeleteInvoiceRecord, which
 * clears six tables. The constructor and each deletion write timestamped lines to DealData's
 * static myStreamWriter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Runtime.InteropServices;
using DBHelper;
using RepInterFace;
using TransData;

namespace MainForm
{ 
    public partial class FormerYearsInvoiceManagement : UserControl
    {
        /// <summary>
        /// Binds the C runtime's _controlfp, which sets bits of the floating-point control word
        /// selected by the mask and returns the resulting word.
        /// </summary>
        [DllImport("msvcr70.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);

        /// <summary>
        /// Called at the end of each import, after DisconnectKP, so the floating-point control word
        /// is set again once the COM invoice object has been used.
        /// </summary>
        internal static void ResetFloatingPoint()
        {
            _controlfp(589855, 1048575);
        }

        /// <summary>
        /// InitializeLog runs before the log line is written because the writer used below is the
        /// static DealData.myStreamWriter. InitializeComponent must run before
        /// RefreshListViewDateRecord, which fills FormerYearsListView.
        /// </summary>
        public FormerYearsInvoiceManagement()
        {
            string log = "";
            DealData dealdata = new DealData();
            dealdata.InitializeLog();
            InitializeComponent();
            RefreshListViewDateRecord();
            log += "[" + DateTime.Now.ToString() + "] ";
            log += "File was created.\r";
            DealData.myStreamWriter.Write(log);
            DealData.myStreamWriter.Flush();
        }
        /// <summary>
        /// Imports the current year's data. The writes are joined with &amp;&amp;, so a failed
        /// special/common write skips the freight and motor-vehicle writes. Only full success
        /// records the date to the INI and refreshes the list.
        /// </summary>
        private void InitializeThisYearData_Click(object sender, RoutedEventArgs e)
        {
            DealData dealdata = new DealData();
            // These flags go to the writers as (true, false), which is the opposite order from
            // ImportData_Click.
            bool firstTimeFlag = true;
            bool firstTimeRecordFlag = false;
            dealdata.WriteSystemInformationToINI();
            SBInvoice myinterface;
            Type objType = Type.GetTypeFromCLSID(new Guid("1E3231BC-8201-4AC3-984C-5826C88FCCC5"));
            myinterface = SBInvoiceDevice.Create(objType);
            myinterface.ConnectKP();
            if (dealdata.WriteSpecialCommonInvoiceData(myinterface, firstTimeFlag, firstTimeRecordFlag,ShowFolderName.Text.ToString())
                &&dealdata.WriteFreightInvoiceData(myinterface, firstTimeFlag, firstTimeRecordFlag, ShowFolderName.Text.ToString())
                && dealdata.WriteMotorVehicleInvoiceData(myinterface, firstTimeFlag, firstTimeRecordFlag, ShowFolderName.Text.ToString()))
            {
                dealdata.RecordNowDateToINI();
                MessageBox.Show(" data imported succeecssfully!");
                RefreshListViewDateRecord();
            }
            else
            {
                MessageBox.Show("Failed to import data,make sure you have chosen the right data folder!");
            }
            // Reached on both the success and failure branches, so the device is disconnected and
            // the control word reset either way.
            myinterface.DisconnectKP();
            ResetFloatingPoint();
        }
        /// <summary>
        /// The dialog's return value is not checked, so after Cancel the text box still receives
        /// whatever SelectedPath holds.
        /// </summary>
        private void SelectFileFolder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.ShowDialog();
            ShowFolderName.Text = folderDialog.SelectedPath;
        }

        /// <summary>
        /// Doubles only the first apostrophe for use inside a quoted SQL string: "a'b" becomes
        /// "a''b", and "a'b'c" becomes "a''b'c". A string with no apostrophe is returned unchanged.
        /// </summary>
        public string DealString(string str)
        {
            string res = str;
            if (str.IndexOf("'") > -1)
            {
                int j = str.IndexOf("'");
                res = str.Insert(j + 1, "'");
            }
            return res;
        }

        /// <summary>
        /// Imports historical data. Unlike InitializeThisYearData_Click it records no date to the
        /// INI, and any exception from the COM calls or the writers ends up in the same failure
        /// message.
        /// </summary>
        private void ImportData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DealData dealdata = new DealData();
                bool firstTimeFlag = true;
                // The result of isFirstTimeEnterSystem is passed first and the constant true
                // second when calling the three writers below.
                bool firstTimeRecordFlag = dealdata.isFirstTimeEnterSystem();

                SBInvoice myinterface;

                Type objType = Type.GetTypeFromCLSID(new Guid("1E3231BC-8201-4AC3-984C-5826C88FCCC5"));
                myinterface = SBInvoiceDevice.Create(objType);
                myinterface.ConnectKP();
                // Same short-circuit chain as the current-year import: the first write that
                // returns false stops the rest.
                if (dealdata.WriteSpecialCommonInvoiceData(myinterface, firstTimeRecordFlag, firstTimeFlag, ShowFolderName.Text.ToString())
                    && dealdata.WriteFreightInvoiceData(myinterface, firstTimeRecordFlag, firstTimeFlag, ShowFolderName.Text.ToString())
                    && dealdata.WriteMotorVehicleInvoiceData(myinterface, firstTimeRecordFlag, firstTimeFlag, ShowFolderName.Text.ToString()))
                {
                    MessageBox.Show(" History data imported succeecssfully!");
                    RefreshListViewDateRecord();
                }
                else
                {
                    MessageBox.Show("Failed to import history data!");
                }
                myinterface.DisconnectKP();
                ResetFloatingPoint();
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to import history data!");
            }
        }
        //更新listview中的日期记录信息，在导入数据和删除数据后进行
        public void RefreshListViewDateRecord()
        {
            // Clearing first means each refresh rebuilds the whole list from the database rather
            // than adding to it.
            FormerYearsListView.Items.Clear();
            string dateCol = "";
            string date = "";
            string dateColTemp = "";
            string dateTemp = "";
            int count = 0;
            int countTemp = 0;
            DataTable dt1, dt2;
            // ide_setno is selected, but only column 0, the issue date, is read below.
            string sql29U = "select ide_issudate,ide_setno from t29u";
            string sqlT32U = "select ide_issudate,ide_setno from t32u";
            string sqlT37 = "select ide_issudate,ide_setno from t37";
            string databaseName = "Invoice";
            dt1 = DataHelper.GetListDataTable(sql29U, databaseName);//t29u
            dt2 = DataHelper.GetListDataTable(sqlT32U, databaseName);//t32u
            // Rows are appended in the order t29u, t32u, t37 as each query returns them, then
            // ordered by issue date so the range grouping below walks them chronologically.
            dt1.Merge(dt2); 
            dt2 = DataHelper.GetListDataTable(sqlT37, databaseName);//t37
            dt1.Merge(dt2); 
            // Clone copies only the schema, so the sorted rows can be imported into an empty table
            // with the same columns.
            DataTable sorted = dt1.Clone();
            foreach (DataRow row in dt1.Rows.Cast<DataRow>().OrderBy(r => Convert.ToDateTime(r[0])))
                sorted.ImportRow(row);
            dt1 = sorted;
            countTemp = dt1.Rows.Count;
            if (countTemp != 0)
            {
                // The first row's year and month start the first range. The loop compares row 0
                // with itself, so that row always counts as consecutive and count starts at 1.
                dateColTemp = Convert.ToDateTime(dt1.Rows[0][0]).ToString("yyyy");
                dateCol = dateColTemp;
                string startYear = dateColTemp;
                dateTemp = Convert.ToDateTime(dt1.Rows[0][0]).ToString("MM");
                date = dateTemp;
                string startMonth = dateTemp;
                int i = 0;
                int dateColTempInt;
                int dateTempInt;
                int dateColInt;
                int dateInt;
                string pau_moper;
                ListViewItem item;
                // Walks the sorted rows, extending the current range while months stay consecutive
                // and emitting "startYear年startMonth月-endYear年endMonth月,count』" when a run ends.
                // Count is the number of rows in the run, not the number of months.
                while (i <= countTemp-1)
                {
                    dateCol = Convert.ToDateTime(dt1.Rows[i][0]).ToString("yyyy");
                    date = Convert.ToDateTime(dt1.Rows[i][0]).ToString("MM");
                    // The yyyy and MM strings are parsed back to integers so the months can be
                    // compared as numbers.
                    dateColTempInt = Convert.ToInt16(dateColTemp);
                    dateTempInt = Convert.ToInt16(dateTemp);
                    dateColInt = Convert.ToInt16(dateCol);
                    dateInt = Convert.ToInt16(date);
                    //若月份和前面月份连续，则不做处理
                    if ((dateColTempInt == dateColInt && dateTempInt + 1 >= dateInt) ||
                        ((dateColTempInt + 1 == dateColInt) && (dateTempInt == 12) && (dateInt == 1)))
                    {
                        // Reached when the row is in the same year and at most one month past the
                        // previous row, or when the year advances by one from December to January.
                        // For example, 2011-12 followed by 2012-01 continues the run.
                        dateColTemp = dateCol;
                        dateTemp = date;
                        count++;
                        // On the last row the open range is emitted here, because no later gap
                        // will emit it.
                        if (i == countTemp - 1)
                        {
                            pau_moper = startYear + "年" + startMonth + "月-" +
                                       dateColTemp + "年" + dateTemp + "月," + count + "』";
                            item = new ListViewItem();
                            item.Content = new DataContent(pau_moper);
                            FormerYearsListView.Items.Add(item);
                        }
                    }
                    //不连续
                    else
                    {
                        // A gap closes the previous range. Trace with rows 2011-03, 2011-04,
                        // 2011-07: at 2011-07, month 7 is more than 4+1, so "2011年03月-2011年04月,2』"
                        // is added and a new range starts at 2011-07.
                        pau_moper = startYear + "年" + startMonth + "月-" +
                                   dateColTemp + "年" + dateTemp + "月," + count + "』";
                        startYear = dateCol;
                        startMonth = date;
                        dateColTemp = dateCol;
                        dateTemp = date;
                        item = new ListViewItem();
                        item.Content = new DataContent(pau_moper);
                        FormerYearsListView.Items.Add(item);
                        // The current row is the first of the new range, so the count restarts at
                        // 1, not 0.
                        count = 1;
                        // A gap on the last row leaves a one-row range, such as
                        // "2011年07月-2011年07月,1』", which is emitted immediately.
                        if (i == countTemp - 1)
                        {
                            pau_moper = startYear + "年" + startMonth + "月-" +
                                       dateColTemp + "年" + dateTemp + "月," + count + "』";
                            item = new ListViewItem();
                            item.Content = new DataContent(pau_moper);
                            FormerYearsListView.Items.Add(item);
                        }
                    }
                    i++;
                }
            }
            else
            {
                FormerYearsListView.Items.Clear();
            }
        }
        //从各个表删除记录
        public void DeleteInvoiceRecord(string startDate,string endDate)
        {
            // Deletes rows whose ide_issudate lies between the two bounds from six tables, while
            // the list is built from only three of them. The bounds are placed inside single
            // quotes in the SQL text.
            string str = "";
            string databaseName = "Invoice";
            string t29uTable = "t29u";
            string sqlext = "delete from " + t29uTable + " where ide_issudate between " + "'" + startDate + "'"
                + " and " + "'" + endDate + "'";
            string t32uTable = "t32u";
            string sqlext2 = "delete from " + t32uTable + " where ide_issudate between " + "'" + startDate + "'"
                + " and " + "'" + endDate + "'";
            string t37Table = "t37";
            string sqlext3 = "delete from " + t37Table + " where ide_issudate between " + "'" + startDate + "'"
                + " and " + "'" + endDate + "'";
            string us33Table = "us33";
            string sqlext4 = "delete from " + us33Table + " where ide_issudate between " + "'" + startDate + "'"
                + " and " + "'" + endDate + "'";
            string info2011Table = "info2011";
            string sqlext5 = "delete from " + info2011Table + " where ide_issudate between " + "'" + startDate + "'"
                + " and " + "'" + endDate + "'";
            string t33uTable = "t33u";
            string sqlext6 = "delete from " + t33uTable + " where ide_issudate between " + "'" + startDate + "'"
                + " and " + "'" + endDate + "'";
            // Each table has its own try, so a failure on one table shows a message and the
            // remaining deletions still run. Only a deletion that returns normally is written to
            // the log.
            try
            {
                DataHelper.DeleteInfo(sqlext, databaseName);
                str = "";
                // The log line has the form "[time] Delete t29u start~end" followed by a carriage
                // return, and Flush writes it out at once.
                str = str + "[" + DateTime.Now.ToString() + "] " + "Delete" + " " + t29uTable + " " + startDate + "~" + endDate + "\r";
                DealData.myStreamWriter.Write(str); 
                DealData.myStreamWriter.Flush();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Delete" + " " + t29uTable + " " + startDate + "~" + endDate +
                    " "+ "no data exist!");
            }

            try
            {
                DataHelper.DeleteInfo(sqlext2, databaseName);
                str = "";
                str = str + "[" + DateTime.Now.ToString() + "] " + "Delete" + " " + t32uTable + " " + startDate + "~" + endDate + "\r";
                DealData.myStreamWriter.Write(str); 
                DealData.myStreamWriter.Flush();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Delete" + " " + t32uTable + " " + startDate + "~" + endDate +
                    " " + "no data exist!");
            }

            try
            {
                DataHelper.DeleteInfo(sqlext3, databaseName);
                str = "";
                str = str + "[" + DateTime.Now.ToString() + "] " + "Delete" + " " + t37Table + " " + startDate + "~" + endDate + "\r";
                DealData.myStreamWriter.Write(str); 
                DealData.myStreamWriter.Flush();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Delete" + " " + t37Table + " " + startDate + "~" + endDate +
                    " " + "no data exist!");
            }
            try
            {
                DataHelper.DeleteInfo(sqlext4, databaseName);
                str = "";
                str = str + "[" + DateTime.Now.ToString() + "] " + "Delete" + " " + us33Table + " " + startDate + "~" + endDate + "\r";
                DealData.myStreamWriter.Write(str); 
                DealData.myStreamWriter.Flush();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Delete" + " " + us33Table + " " + startDate + "~" + endDate +
                    " " + "no data exist!");
            }
            try
            {
                DataHelper.DeleteInfo(sqlext5, databaseName);
                str = "";
                str = str + "[" + DateTime.Now.ToString() + "] " + "Delete" + " " + info2011Table + " " + startDate + "~" + endDate + "\r";
                DealData.myStreamWriter.Write(str); 
                DealData.myStreamWriter.Flush();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Delete" + " " + info2011Table + " " + startDate + "~" + endDate +
                    " " + "no data exist!");
            }
            try
            {
                DataHelper.DeleteInfo(sqlext6, databaseName);
                str = "";
                str = str + "[" + DateTime.Now.ToString() + "] " + "Delete" + " " + t33uTable + " " + startDate + "~" + endDate + "\r";
                DealData.myStreamWriter.Write(str); 
                DealData.myStreamWriter.Flush();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Delete" + " " + t33uTable + " " + startDate + "~" + endDate +
                    " " + "no data exist!");
            }
        }

        //删除所选记录并刷新列表
        private void CancelRecord(object sender, RoutedEventArgs e)
        {
            // Selected items stay in the list during the loop because the list is only rebuilt by
            // the single refresh after all deletions.
            if (FormerYearsListView.SelectedItems.Count > 0)
            {
                for (int i = 0; i <= FormerYearsListView.SelectedItems.Count - 1; i++)
                {
                    ListViewItem item = (ListViewItem)FormerYearsListView.SelectedItems[i];
                    DataContent dataContent = (DataContent)item.Content;
                    // Date has the form "YYYY年MM月-YYYY年MM月": characters 0 to 7 hold the start
                    // month, index 8 holds the dash and characters 9 to 16 hold the end month. The
                    // start bound is formatted as "yyyy-MM", for example "2011-03".
                    string startDate = Convert.ToDateTime(
                        dataContent.Date.Substring(0, 8)).ToString("yyyy-MM");
                    // The end bound is the month after the range: 2011年04月 becomes "2011-05",
                    // and 2011年12月 becomes "2012-01".
                    string endDate = Convert.ToDateTime(
                        dataContent.Date.Substring(9, 8)).AddMonths(1).ToString("yyyyMM");
                    // Inserting at index 4 turns "201105" into "2011-05", matching the start
                    // bound's format.
                    endDate = endDate.Insert(4,"-");
                    DeleteInvoiceRecord(startDate, endDate);
                }
                RefreshListViewDateRecord();
            }
        }
        /// <summary>
        /// Holds one list entry built from a "range,count』" string produced by
        /// RefreshListViewDateRecord.
        /// </summary>
        public class DataContent
        {
            /// <summary>
            /// The comma-split pieces of the constructor string, handed out one per ToString call.
            /// </summary>
            private string[] contents;
            /// <summary>
            /// Starts at 0 and only ever increases, so each piece is returned at most once.
            /// </summary>
            private int index;
            string date;
            string count;
            public string Date
            {
                get { return date; }
                set { date = value; }
            }
            public string Count
            {
                get { return count; }
                set { count = value; }
            }

            /// <summary>
            /// The string must contain a comma, or reading element [1] throws. With
            /// "2011年03月-2011年04月,2』", Date is the range and Count is "2』".
            /// </summary>
            public DataContent(string str)
            {
                Date = str.Split(',')[0];
                Count = str.Split(',')[1];
                contents = str.Split(',');
            }

            /// <summary>
            /// Rebuilds the text with a different separator, for example "2011年03月-2011年04月:『2』".
            /// </summary>
            public string Get()
            {
                return (Date + ":『" + Count);
            }

            public string GetDate()
            {
                return Date;
            }

            /// <summary>
            /// Each call returns the next comma-separated piece and advances index, so repeated
            /// calls give different results and return "" once the pieces are used up.
            /// </summary>
            public override string ToString()
            {
                if (index < contents.Length) return (contents[index++]);

                return "";
            }
        }
    }
}
