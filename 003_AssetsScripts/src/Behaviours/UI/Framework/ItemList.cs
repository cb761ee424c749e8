/*
 * Scrollable list of Listable items, each drawn as a row with a tinted icon square and a name
 * button. Clicking a row plays the optional click sound and records the row's index as the
 * selection. It then runs every ButtonAction on the GameObject, so those actions can read
 * GetSelected. Adding, inserting and removing keep the selected index on the same item where
 * possible, with -1 meaning none. EnsureStarted creates the backing list on demand, so items can
 * be added before Start runs.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using System.Collections.Generic;
    using Assets.Scripts.Behaviours.UI.Actions;
    using Assets.Scripts.Other.Attributes;
    using Assets.Scripts.Other.UI;
    using UnityEngine;

    [MonoDoc("Creates a scrollable, selectable list of listable objects. Each object is represented by a button and icon."), NearObsolete("System will be replaced by uGUI")]
    public class ItemList : GUIObject
    {
        public AudioClip tooManyItemsAudio;
        public AudioClip clickAudio;

        public float itemSeparation = 5;
        public float itemSizeRatio = .25f;
        public int maxItems = 9999;
        /// <summary>
        /// Index into items, or -1 when nothing is selected.
        /// </summary>
        private int selected = -1;

        private List<Listable> items;
        private Vector2 scrollPosition;
        private ButtonAction[] actions;

        protected override void StartProtected()
        {
            this.EnsureStarted();
            this.scrollPosition = Vector2.zero;
            this.actions = this.GetComponents<ButtonAction>();
        }

        protected override void OnGUIProtected()
        {
            if (this.items.Count < 1) return;

            Rect region = this.gTransform.GetPixelRect();
            // Row height equals the icon width. A 200-pixel-wide region with ratio 0.25 gives
            // 50-pixel rows spaced 55 apart, so three items need 165 pixels.
            float itemSize = region.width * this.itemSizeRatio;

            Rect contentRect = new Rect(region.x, region.y, region.width, (itemSize + this.itemSeparation) * this.items.Count);

            // The scroll view opens only when the content reaches the region's height. The same
            // test closes it afterwards, so Begin and End stay paired.
            if (contentRect.height >= region.height)
                this.scrollPosition = GUI.BeginScrollView(region, this.scrollPosition, contentRect, false, true);

            GUI.BeginGroup(contentRect);

            for (int i = 0; i < this.items.Count; i++)
            {
                // Row positions are relative to the content group, so row i starts at i times the
                // row height plus the separation.
                Rect groupRect = new Rect(0, i * (itemSize + this.itemSeparation), region.width, itemSize);
                GUI.BeginGroup(groupRect);

                Listable listable = this.items[i];

                Color oldColor = GUI.color;
                GUI.color = listable.GetIconTint();
                Rect iconRect = new Rect(0, 0, itemSize, itemSize);
                GUI.DrawTexture(iconRect, listable.GetIcon());
                GUI.color = oldColor;

                Rect buttonRect = new Rect(itemSize, 0, region.width - itemSize, itemSize);
                if (GUI.Button(buttonRect, listable.GetName()))
                {
                    if (this.clickAudio != null)
                        AudioSource.PlayClipAtPoint(this.clickAudio, Vector3.zero);

                    // The selection is set before the actions run so they see the clicked item;
                    // actions fire whatever their bEvent is.
                    this.selected = i;

                    foreach (ButtonAction action in this.actions)
                        action.Preform();
                }

                GUI.EndGroup();
            }

            GUI.EndGroup();

            if (contentRect.height >= region.height) GUI.EndScrollView();
        }

        public void AddObject(Listable obj)
        {
            this.EnsureStarted();

            // Once maxItems is reached, the new item is dropped and only the optional warning
            // sound plays.
            if (this.Count() + 1 > this.maxItems)
            {
                if (this.tooManyItemsAudio != null)
                    AudioSource.PlayClipAtPoint(this.tooManyItemsAudio, Vector3.zero);
                return;
            }

            this.items.Add(obj);
        }

        public void AddObjectAt(Listable obj, int index, bool removeOld)
        {
            this.EnsureStarted();

            if (this.Count() + 1 > this.maxItems)
            {
                if (this.tooManyItemsAudio != null)
                    AudioSource.PlayClipAtPoint(this.tooManyItemsAudio, Vector3.zero);
                return;
            }

            this.items.Insert(index, obj);
            // A selection after the insertion point shifts down one slot, and a selection equal to
            // index now points to the new item.
            if (this.selected > index) this.selected++;
            // This replaces the item that was at index. With [A,B,C] and B selected, inserting X
            // at 1 gives [A,X,B,C], then removing index 2 leaves [A,X,C] with X selected.
            if (removeOld && index + 1 < this.items.Count) this.RemoveObject(index + 1);
        }

        public void RemoveObject(int index)
        {
            this.EnsureStarted();

            this.items.RemoveAt(index);

            // Removing the selected item selects the one before it. At index 0 the selection stays
            // 0, so the next item takes its place, and it becomes -1 once the list is empty.
            // Removing [A] with A selected gives -1.
            if (this.selected == index)
            {
                if (this.selected > 0) this.selected--;
                if (this.selected == 0 && this.items.Count == 0) this.selected = -1;
            }
            else if (this.selected > index) this.selected--;
        }

        public void Clear()
        {
            this.EnsureStarted();
            this.items.Clear();
            this.selected = -1;
        }

        public Listable GetSelected()
        {
            this.EnsureStarted();
            return this.selected == -1 ? null : this.items[this.selected];
        }

        public int GetSelectedIndex()
        {
            return this.selected;
        }

        public IEnumerator<Listable> GetEnumerator()
        {
            this.EnsureStarted();
            return this.items.GetEnumerator();
        }

        public int Count()
        {
            this.EnsureStarted();
            return this.items.Count;
        }

        private void EnsureStarted()
        {
            if (this.items == null) this.items = new List<Listable>();
        }
    }
}
