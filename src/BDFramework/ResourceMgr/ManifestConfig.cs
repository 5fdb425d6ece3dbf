using System.Collections.Generic;
using Newtonsoft.Json;

namespace BDFramework.ResourceMgr
{
    /// <summary>
    /// 版本配置: a JSON list of items, e.g. [{"Name":"hotfix.dll","UIID":"1"}]
    /// </summary>
    public class ManifestConfig
    {
        private string json;
        private List<ManifestItem> items;

        public ManifestConfig(string json)
        {
            this.json = json;
            items = JsonConvert.DeserializeObject<List<ManifestItem>>(json);
        }

        /// <summary>
        /// null when the name is not listed
        /// </summary>
        public ManifestItem GetManifestItem(string name)
        {
            return items.Find(item => item.Name == name);
        }

        public override string ToString()
        {
            return json;
        }
    }

    public class ManifestItem
    {
        public string Name;
        /// <summary>
        /// 版本标识, changes with every new build of the item
        /// </summary>
        public string UIID;
    }
}
