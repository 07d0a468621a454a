/*
 * Keeps the ordered content items of one paragraph and gives each added item a reference back to
 * that paragraph. Add rejects null and sets the back-reference before appending. AddRange passes
 * each item through Add, so a null in the array throws at that point, after the earlier items have
 * been added. An item that already belongs to another paragraph is accepted here, and its
 * paragraph reference is overwritten.
 */
namespace EvroTra.RTF.Contents
{
    using System;
    using System.Collections.Generic;

    public class RtfParagraphContentsCollection : ICollection<RtfParagraphContentBase>
    {
        /// <summary>
        /// Owning paragraph, written into each added item.
        /// </summary>
        private RtfParagraphBase _rtfParagraphBase;
        private List<RtfParagraphContentBase> _rtfParagraphContentBases = new List<RtfParagraphContentBase>();

        internal RtfParagraphContentsCollection(RtfParagraphBase rtfParagraphBase)
        {
            _rtfParagraphBase = rtfParagraphBase;
        }

        public RtfParagraphContentBase this[int index]
        {
            get { return _rtfParagraphContentBases[index]; }
            // The setter stores the item as given, without the null check or back-reference that
            // Add applies.
            set { _rtfParagraphContentBases[index] = value; }
        }

        public int Count
        {
            get { return _rtfParagraphContentBases.Count; }
        }

        public void Add(RtfParagraphContentBase item)
        {
            CheckRtfParagraphContentBase(item);
            _rtfParagraphContentBases.Add(item);
        }

        public void AddRange(RtfParagraphContentBase[] items)
        {
            foreach (RtfParagraphContentBase item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Empties the list. Each removed item keeps its paragraph reference.
        /// </summary>
        public void Clear()
        {
            _rtfParagraphContentBases.Clear();
        }

        public bool Contains(RtfParagraphContentBase item)
        {
            return _rtfParagraphContentBases.Contains(item);
        }

        public void CopyTo(RtfParagraphContentBase[] array, int arrayIndex)
        {
            _rtfParagraphContentBases.CopyTo(array, arrayIndex);
        }

        private void CheckRtfParagraphContentBase(RtfParagraphContentBase rtfParagraphContentBase)
        {
            if (rtfParagraphContentBase == null)
            {
                throw new ArgumentNullException("rtfParagraphContentBase");
            }

            rtfParagraphContentBase.paragraph = _rtfParagraphBase;
        }

        bool ICollection<RtfParagraphContentBase>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<RtfParagraphContentBase>.Remove(RtfParagraphContentBase rtfParagraphContentBase)
        {
            return false;
        }

        #region IEnumerable<RtfParagraphContentBase> Members

        IEnumerator<RtfParagraphContentBase> IEnumerable<RtfParagraphContentBase>.GetEnumerator()
        {
            return _rtfParagraphContentBases.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _rtfParagraphContentBases.GetEnumerator();
        }

        #endregion
    }
}
