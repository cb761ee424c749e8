/*
 * Scrollable list whose items draw themselves with GUILayout inside an area sized from the
 * GUITransform. The scroll view's content height is only an estimate, either maxItemSize plus
 * separation per item or a manual value, since each item's Draw decides its real height. AddObject
 * calls the item's Start before listing it.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using System.Collections.Generic;
    using Assets.Scripts.Other.Attributes;
    using Assets.Scripts.Other.UI;
    using UnityEngine;

    [MonoDoc("Creates a scrollable, selectable list of listable objects. Each object draws itself."), NearObsolete("System will be replaced by uGUI")]
    public class SelfDrawingItemList : GUIObject
    {
        public bool manuallySetViewHeight;
        public float manualSetting;

        public float itemSeparation = 5;
        public float maxItemSize = 100;

        private List<SelfDrawingListable> items;
        private Vector2 scrollPosition;

        protected override void StartProtected()
        {
            if (this.items == null) this.items = new List<SelfDrawingListable>();
            this.scrollPosition = Vector2.zero;
        }

        protected override void OnGUIProtected()
        {
            if (this.items == null) this.items = new List<SelfDrawingListable>();
            if (this.items.Count < 1) return;

            Rect region = this.gTransform.GetPixelRect();

            // With 4 items, maxItemSize 100 and separation 5, the estimate is 420 pixels.
            float height = this.manuallySetViewHeight ? this.manualSetting : (this.maxItemSize + this.itemSeparation) * this.items.Count;
            Rect contentRect = new Rect(region.x, region.y, region.width, height);

            if (contentRect.height >= region.height)
            {
                this.scrollPosition = GUI.BeginScrollView(region, this.scrollPosition, contentRect, false, true);
                // The width is narrowed by the skin's vertical scrollbar width so items don't
                // extend under the scrollbar.
                contentRect.width -= this.skin.verticalScrollbar.fixedWidth;
            }

            // The area gives items a layout region, so Draw uses automatic GUILayout placement
            // instead of absolute rects.
            GUILayout.BeginArea(contentRect);

            foreach (SelfDrawingListable sdl in this.items)
            {
                sdl.Draw();
                GUILayout.Space(this.itemSeparation);
            }

            GUILayout.EndArea();

            if (contentRect.height >= region.height) GUI.EndScrollView();
        }

        public void AddObject(SelfDrawingListable obj)
        {
            if (this.items == null) this.items = new List<SelfDrawingListable>();

            obj.Start();
            this.items.Add(obj);
        }

        /// <summary>
        /// RemoveObject, Clear and GetEnumerator rely on the list having been created by
        /// StartProtected, OnGUIProtected or AddObject.
        /// </summary>
        public void RemoveObject(int index)
        {
            this.items.RemoveAt(index);
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public IEnumerator<SelfDrawingListable> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }
}
