using System;
using System.Collections;
using System.Collections.Generic;

namespace EvroTra.RTF.Header
{
   public class RtfFontCollection : ICollection<RtfFont>
   {
      private List<RtfFont> fonts;

      internal RtfFontCollection()
      {
         // Liste erstellen.
         this.fonts = new List<RtfFont>();
      }

      #region Properties

      /// <summary>
      /// Ruft die Schrift am angegebenen Index ab oder legt diese fest.
      /// </summary>
      /// <param name="index">Der nullbasierte Index. Der Wert muss innerhalb des zulässigen Bereichs liegen, andernfalls wird eine Fehler ausgelöst.</param>
      /// <returns>Die an der angegebenen Position gesicherte <see cref="RtfFont"/>.</returns>
      /// <requirements>kein Requirements</requirements>
      public RtfFont this[int index]
      {
         // Akzessoren.
         get { return this.fonts[index]; }
         set { this.fonts[index] = value; }
      }

      /// <summary>
      /// Ruft die Anzahl der <see cref="RtfFont"/>-Elemente in der Auflistung ab.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      public int Count
      {
         // Akzessoren.
         get { return this.fonts.Count; }
      }

      #endregion

      #region Functions

      /// <summary>
      /// Fügt der Auflistung einen vorhandenen <see cref="RtfFont"/>hinzu.
      /// </summary>
      /// <param name="rtfFont">Der hinzuzufügende <see cref="RtfFont"/>. Der Wert darf nicht <b>null</b> sein.</param>
      /// <requirements>kein Requirements</requirements>
      public void Add(RtfFont rtfFont)
      {
         this.fonts.Add(rtfFont);
      }

      /// <summary>
      /// Fügt der Auflistung einen Bereich vorhandener <see cref="RtfFont"/>hinzu.
      /// </summary>
      /// <param name="fonts">Die hinzuzufügenden <see cref="RtfFont"/>Elemente. Der Wert darf nicht <b>null</b> sein.</param>
      /// <requirements>kein Requirements</requirements>
      public void AddRange(RtfFont[] fonts)
      {
         foreach (RtfFont font in fonts)
            this.Add(font);
      }

      // Alle Elemente löschen.
      /// <summary>
      /// Löscht alle RtfFont aus <see cref="RtfDocument.Fonts"/>fonts.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      public void Clear()
      {
         // RtfFont in der Kollektion löschen
         this.fonts.Clear();
      }

      /// <summary>
      /// Bestimmt, ob sich ein <see cref="RtfFont" />-Element in der Auflistung befindet.
      /// </summary>
      /// <param name="rtfFont">Der zu überprüfende <see cref="RtfFont" />. Der Wert darf nicht <b>null</b> sein.</param>
      /// <returns><b>true</b> falls sich der der angegebene <see cref="RtfFont" />sich in der Auflistung befindet, andernfalls. <b>false</b>.</returns>
      /// <requirements>kein Requirements</requirements>
      public bool Contains(RtfFont rtfFont)
      {
         return this.fonts.Contains(rtfFont);
      }

      /// <summary>
      /// Kopiert die gesamte Auflistung in ein kompatibles eindimensionales Array (System.Array), beginnend am angegebenen Index des Zielarrays.
      /// </summary>
      /// <param name="array">Das eindimensionale System.Array, das das Ziel der aus der Auflistung kopierten Elemente darstellt. Für das System.Array muss eine nullbasierte Indizierung verwendet werden.</param>
      /// <param name="arrayIndex">Der nullbasierte Index im Array (array), an dem das Kopieren beginnen soll.</param>
      /// <requirements>kein Requirements</requirements>
      public void CopyTo(RtfFont[] array, int arrayIndex)
      {
         this.fonts.CopyTo(array, arrayIndex);
      }

      /// <summary>
      /// Entfernt das erste Vorkommen eines bestimmten <see cref="RtfFont"/> aus der Auflistung.
      /// </summary>
      /// <param name="rtfFont">Der zu entfernende <see cref="RtfFont"/>.</param>
      /// <requirements>kein Requirements</requirements>
      public bool Remove(RtfFont rtfFont)
      {
         return this.fonts.Remove(rtfFont);
      }

      #endregion

      #region Extended Implemented Members

      bool ICollection<RtfFont>.IsReadOnly
      {
         get { return false; }
      }

      IEnumerator<RtfFont> IEnumerable<RtfFont>.GetEnumerator()
      {
         return this.fonts.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.fonts.GetEnumerator();
      }

      #endregion
   }
}
