using System;
using System.Windows.Controls;

namespace DRASATRA.Client.Page.Control
{
    public class TabItemCtl : TabItem
    {
        int id;
        string pluginName;
        int pluginType;
        string address;
        string signature;
        bool isStartPage;
        int index;
        int isMax;
        string parameters; //Page传参

        #region property

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string PluginName
        {
            get { return pluginName; }
            set { pluginName = value; }
        }

        public int PluginType
        {
            get { return pluginType; }
            set { pluginType = value; }
        }

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        public bool IsStartPage
        {
            get { return isStartPage; }
            set { isStartPage = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public int IsMax
        {
            get { return isMax; }
            set { isMax=value; }
        }
        public string Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }


        #endregion

    }
}
