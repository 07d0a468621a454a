/*
 * Keeps the paragraphs of one container in order and ties each added paragraph to that container.
 * Add checks the paragraph, sets its ParentContainer to the owner and its OwnerDocument to the
 * owner's document, then appends it. That check means a paragraph can sit in only one container at
 * a time.
 */
using Annotations;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EvroTra.RTF.Contents
{
  public class RtfParagraphCollection : ICollection<RtfParagraph>, IEnumerable<RtfParagraph>, IEnumerable
  {
    /// <summary>
    /// The container that added paragraphs are assigned to.
    /// </summary>
    private RtfParagraphBase owner;
    private List<RtfParagraph> paragraphs;

    internal RtfParagraphCollection(RtfParagraphBase owner)
    {
      this.paragraphs = new List<RtfParagraph>();
      this.owner = owner;
    }

    public RtfParagraph this[int index]
    {
      get => this.paragraphs[index];
      // The setter replaces the entry directly and does not run AttachParagraph, so the new
      // paragraph's parent and document are not set.
      set => this.paragraphs[index] = value;
    }

    public int Count => this.paragraphs.Count;

    public void Add(RtfParagraph rtfParagraph)
    {
      // Attaching runs first, so a rejected paragraph never reaches the list.
      this.AttachParagraph(rtfParagraph);
      this.paragraphs.Add(rtfParagraph);
    }

    public void AddRange(RtfParagraph[] rtfParagraphs)
    {
      // Paragraphs are added one at a time, so if one throws, the ones before it stay added.
      foreach (RtfParagraph rtfParagraph in rtfParagraphs)
        this.Add(rtfParagraph);
    }

    public void Clear()
    {
      foreach (RtfParagraph paragraph in this.paragraphs)
      {
        if (paragraph != null && paragraph.ParentContainer == this.owner)
          paragraph.ParentContainer = null;
      }
      this.paragraphs.Clear();
    }

    public bool Contains(RtfParagraph rtfParagraph) => this.paragraphs.Contains(rtfParagraph);

    public void CopyTo(RtfParagraph[] array, int arrayIndex) => this.paragraphs.CopyTo(array, arrayIndex);

    private void AttachParagraph(RtfParagraph paragraph)
    {
      if (paragraph == null)
        throw new ArgumentNullException(StringTable.GetString(25953));
      // A paragraph that already has a container is refused, even when that container is this same
      // one.
      if (paragraph.ParentContainer != null)
        throw new InvalidOperationException(StringTable.GetString(26008));
      paragraph.ParentContainer = this.owner;
      paragraph.OwnerDocument = this.owner.OwnerDocument;
    }

    bool ICollection<RtfParagraph>.IsReadOnly => false;

    /// <summary>
    /// Nothing is removed, and the result is always false.
    /// </summary>
    bool ICollection<RtfParagraph>.Remove(RtfParagraph item) => false;

    public IEnumerator<RtfParagraph> GetEnumerator() => this.paragraphs.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.paragraphs.GetEnumerator();
  }
}
