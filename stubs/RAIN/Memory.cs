// Stand-in for RAIN (AI middleware): RAIN.Memory - an AI's working memory of named, typed items.
using System;
using System.Collections.Generic;

namespace RAIN.Memory {
    [Serializable]
    public class RAINMemory {
        [NonSerialized] private Dictionary<string, object> items;

        private Dictionary<string, object> Items { get { return items ?? (items = new Dictionary<string, object>()); } }

        public void SetItem<T>(string aItemName, T aValue) { Items[aItemName] = aValue; }

        public object GetItem(string aItemName) {
            object value;
            return Items.TryGetValue(aItemName, out value) ? value : null;
        }

        public T GetItem<T>(string aItemName) {
            object value = GetItem(aItemName);
            return value is T ? (T)value : default(T);
        }
    }
}
