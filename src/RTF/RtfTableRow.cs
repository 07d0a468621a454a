using System;
using System.Collections.Generic;
using EvroTra.RTF.Contents;
using EvroTra.RTF.Formatting;
using EvroTra.RTF.Header;

namespace EvroTra.RTF
{
   /// <summary>
   /// Repräsentiert eine RTF-Tabellenzeile.
   /// </summary>
   [RtfControlWord(@"row")]
   [RtfTag(@"trowd")]
   public class RtfTableRow : RtfDocumentContentBase
   {
      #region Private Fields Initialization

      private int rowHeight = 0;
      internal int rowWidth = 9797;

      private RtfTableRowPadding rtfTableRowPadding = new RtfTableRowPadding();
      private RtfTableCellDefinitionCollection rtfTableRowCellDefinitions;
      private RtfTableCellCollection rtfTableRowCells;

      internal int index = -1;

      internal RtfTable rtfTable = null;

      internal RtfTableAlign rowAlign = RtfTableAlign.Center;
      #endregion

      #region Constructors

      /// <summary>
      /// Erstellt ein neues <see cref="RtfTableRow"/> Element.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      public RtfTableRow()
      {
         this.initInstance();
      }

      /// <summary>
      /// Erstellt ein neues <see cref="RtfTableRow"/> mit einer bestimmten Anzahl von <see cref="RtfTableCell"/>-Elementen.
      /// </summary>
      /// <param name="columnCount">Die Anzahl der Zellen in der Zeile.</param>
      /// <requirements>kein Requirements</requirements>
      public RtfTableRow(int columnCount)
      {
         // Instanzvariablen initialisieren.
         this.initInstance(columnCount);
      }

      /// <summary>
      /// Erstellt ein neues <see cref="RtfTableRow"/> Elements mit einem angegebenem <see cref="RtfTableAlign"/>.
      /// </summary>
      /// <param name="align">Die <see cref="RtfTableAlign"/>, mit der die Zeile auf der Seite ausgerichtet wird.</param>
      /// <requirements>kein Requirements</requirements>
      public RtfTableRow(RtfTableAlign align)
      {
         // Zeilenausrichtung zuweisen.
         this.rowAlign = align;

         // Instanzvariablen initialisieren.
         this.initInstance();
      }

      #endregion

      #region Properties

      internal override RtfDocument RtfDocumentInternal
      {
         // Akzessoren.
         get { return base.RtfDocumentInternal; }
         set
         {
            base.RtfDocumentInternal = value;

            // RtfDocumentElement auf alle untergeordneten Elemente überschreiben.
            foreach (RtfTableCell rtfTableRowCell in this.rtfTableRowCells)
               rtfTableRowCell.RtfDocumentInternal = value;
         }
      }

      /// <summary>
      /// Ruft der Breite der <see cref="RtfTable"/>-Zelle ab oder legt diese fest.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      public int Width
      {
         // Akzessoren.
         get { return this.rowWidth; }
         set
         {
            this.rowWidth = value;
            this.UpdateColumnsWidthInternal();
         }
      }

      /// <summary>
      /// Ruft die Höhe der <see cref="RtfTable"/>-Zelle ab oder legt diese fest.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      [RtfTag(@"trrh")]
      public int Height
      {
         // Akzessoren.
         get { return this.rowHeight; }
         set { this.rowHeight = value; }
      }

      /// <summary>
      /// Ruft die Ausrichtung der <see cref="RtfTableRow"/> ab oder legt diese fest.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      [RtfTag]
      public RtfTableAlign Align
      {
         // Akzessoren.
         get { return this.rowAlign; }
         set
         {
            if (this.rtfTable != null)
               return;

            // Zellenausrichtung zuweisen.
            this.rowAlign = value;
         }
      }

      /// <summary>
      /// Ruft den zur <see cref="RtfTableRow"/> gehörigen <see cref="EvroTra.RTF.Formatting.RtfTableRowPadding"/> ab oder legt diesen fest.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      [RtfElement]
      public RtfTableRowPadding Padding
      {
         // Akzessoren.
         get { return this.rtfTableRowPadding; }
      }

      /// <summary>
      /// Ruft die Auflistung der möglichen <see cref="RtfTableCellDefinition"/>-Zellenmuster ab.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      [RtfElement]
      public RtfTableCellDefinitionCollection Definitions
      {
         // Akzessoren. 
         get { return this.rtfTableRowCellDefinitions; }
      }

      /// <summary>
      /// Ruft die Zellenauflistung der aktuellen <see cref="RtfTableRow"/> ab.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      [RtfElement]
      public RtfTableCellCollection Cells
      {
         // Akzessoren.
         get { return this.rtfTableRowCells; }
      }

      /// <summary>
      /// Ruft die <see cref="EvroTra.RTF.Contents.RtfTable"/> ab, für die diese <see cref="RtfTableRow"/> erstellt wurde.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      [RtfNavigation]
      public RtfTable Table
      {
         // Akzessoren.
         get { return this.rtfTable; }
      }

      /// <summary>
      /// Ruft die Position der aktuelle<see cref="RtfTableRow"/> ab.
      /// </summary>
      /// <requirements>kein Requirements</requirements>
      public int Index
      {
         get { return this.index; }
      }

      /// <summary>
      /// Ruft ein <see cref="RtfTableCell"/> Element an der angegebenen Stelle ab oder legt dieses fest.
      /// </summary>
      /// <param name="index">Der nullbasierte Index der Zelle, die bei der Ausführung des Vorgangs zurückgegeben bzw. ersetzt werden soll.</param>
      /// <returns><see cref="RtfTableCell"/> an der angegebenen Stelle abzurufen. Die Eigenschaftsmethode ist auch andernfalls verfügbar.</returns>
      /// <requirements>kein Requirements</requirements>
      [RtfNavigation]
      public RtfTableCell this[int index]
      {
         // Akzessoren.
         get { return this.Cells[index]; }
         set { this.Cells[index] = value; }
      }
      #endregion

      #region Methods

      private void initInstance()
      {
         // Liste erstellen.
         this.rtfTableRowCells = new RtfTableCellCollection(this);
         this.rtfTableRowCellDefinitions = new RtfTableCellDefinitionCollection(this);
      }

      private void initInstance(int columnCount)
      {
         this.initInstance();
         this.rtfTableRowCells.AddRange(new RtfTableCell[columnCount]);
      }

      internal void UpdateColumnsWidthInternal()
      {
         // Dynamische Zellen mit Breite 0 korregieren.
         int cellCountFull = this.rtfTableRowCells.Count;
         int tableWidthFull = rowWidth;
         int cellsWidthFull = 0;
         for (int i = 0; i < this.rtfTableRowCells.Count; i++)
         {
            if (this.rtfTableRowCells[i].Definition.CorrectWidthInternal)
            {
               cellCountFull--;
               tableWidthFull -= this.rtfTableRowCells[i].Definition.WidthInternal;
               cellsWidthFull += this.rtfTableRowCells[i].Definition.WidthInternal;
            }
         }

         if (cellCountFull > 0)
         {
            // Die Tabellenbreite wird gleichmäßig auf alle Zellen aufgeteilt.
            int celldef = tableWidthFull / cellCountFull;

            if (celldef < 225)
               throw new InvalidOperationException("Die Zelldefinition führt zu unsichtbaren Zellen.");

            // Breite der Zellendefinitionen Korrigieren.
            for (int i = 0; i < this.rtfTableRowCells.Count; i++) {
               if (!this.rtfTableRowCells[i].Definition.CorrectWidthInternal)
                  this.rtfTableRowCells[i].Definition.WidthInternal = tableWidthFull / cellCountFull;
           }
         }

         // Überlauf verhindern.
         if (cellsWidthFull > rowWidth)
            throw new InvalidOperationException("Die Zelldefinition führt zu unsichtbaren Zellen.");
      }

      #endregion
   }

}
