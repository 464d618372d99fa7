/*
 * Plain data holder describing one released product version: product id and alias, version text,
 * introduction, publish date, setup file name, local absolute path, file size and MD5 text. Every
 * member is a get/set property over a private field with no validation, so any consistency between
 * LocalPath, Size and MD5 is left to the code that fills and reads it.
 */
using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 版本信息
    /// </summary>
    public class VersionInfo
    {
        private int _id;
        /// <summary>
        /// 序号
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _productid;
        /// <summary>
        /// 产品序号
        /// </summary>
        public int ProductId
        {
            get { return _productid; }
            set { _productid = value; }
        }
        private string _productalias;
        /// <summary>
        /// 产品别名
        /// </summary>
        public string ProductAlias
        {
            get { return _productalias; }
            set { _productalias = value; }
        }
        private string _introduction;
        /// <summary>
        /// 版本介绍
        /// </summary>
        public string Introduction
        {
            get { return _introduction; }
            set { _introduction = value; }
        }
        private string _productversion;
        /// <summary>
        /// 产品版本
        /// </summary>
        public string ProductVersion
        {
            get { return _productversion; }
            set { _productversion = value; }
        }
        /// <summary>
        /// A DateTime field, so an instance that never had PublishDate set reports
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _publishdate;
        /// <summary>
        /// 发布日期
        /// </summary>
        public DateTime PublishDate
        {
            get { return _publishdate; }
            set { _publishdate = value; }
        }
        private string _setupfilename;
        /// <summary>
        /// 安装文件名
        /// </summary>
        public string SetupFileName
        {
            get { return _setupfilename; }
            set { _setupfilename = value; }
        }
        private string _localpath;
        /// <summary>
        /// 本地安装文件绝对路径
        /// </summary>
        public string LocalPath
        {
            get { return _localpath; }
            set { _localpath = value; }
        }
        /// <summary>
        /// Held as int, so the largest size it can carry is int.MaxValue, 2,147,483,647.
        /// </summary>
        private int _size;
        /// <summary>
        /// 文件大小
        /// </summary>
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }
        /// <summary>
        /// Kept as plain text; neither its length nor its characters are checked here.
        /// </summary>
        private string _md5;
        /// <summary>
        /// 文件MD5值
        /// </summary>
        public string MD5
        {
            get { return _md5; }
            set { _md5 = value; }
        }
    }
}
