using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// A registration code: the server's row (p_registercode) and the local code file
    /// (&lt;version&gt;.k.j with RF_HX.txt).
    /// </summary>
    public class RegisterCodeModel
    {
        public string UserName { get; set; }
        public string TaxCode { get; set; }
        public string AppTypeCode { get; set; }
        public string AppVer { get; set; }
        public string AppCode { get; set; }
        public string AppName { get; set; }
        public int MachineNo { get; set; }
        public string RegisterVersion { get; set; }
        public string ValidStartDate { get; set; }
        public string ValidEndDate { get; set; }
        public string EndDate { get; set; }
        public string CreateDate { get; set; }
        public string OperatorID { get; set; }
        public string ModifyTime { get; set; }
        public string PinCode { get; set; }
        public string LicenseCode { get; set; }
        public string LicenseFileName { get; set; }
        public string LicenseFile { get; set; }
        public string ReleaseTime { get; set; }
        public int DownloadEnabled { get; set; }
        public int IsDownloaded { get; set; }
        public int DataSource { get; set; }

        public string FileVersionNumber { get; set; }
        public string FileVersionHXNumber { get; set; }
        public string HD { get; set; }
        public string SD_Number { get; set; }
        public byte[] FileBinaryData { get; set; }
        public bool FileIsExsit { get; set; }
        public bool DownLoad { get; set; }
    }
}
