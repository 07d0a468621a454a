/*
 * Builds rows of prongs along a line of gems and keeps their settings in step. The constructor
 * creates one ProngsInLineBorder between each pair of neighbouring gems. With two or more gems it
 * also creates one end row on the first gem and one on the last, and subscribes to each row's
 * change events. When any row reports a new diameter, height or under-girdle height, the matching
 * Set method writes that value to every row and raises this set's own event with it. A position
 * change reaches only the rows between gems. Clear, also reached through Dispose, disables the
 * rows and unhooks the handlers.
 */
using System;
using System.Collections.Generic;
using EvroTra.Geometry.Prongs;
using Rhino.Geometry;
using Rhino.Display;

namespace EvroTra.Geometry
{
    /// <summary>
    /// Its rows are fixed at construction; only Clear empties the between-gem list.
    /// </summary>
    public class ProngInLineSet : IDisposable
    {
      #region Variaveis Internas
        /// <summary>
        /// Gems in the order given; between-gem row i sits between entries i and i+1.
        /// </summary>
        private readonly List<Gem> myGems;
        /// <summary>
        /// End row on the first gem. It stays null when fewer than two gems were given, which is
        /// why every method checks it.
        /// </summary>
        private readonly ProngsInLineBorder acTopProngs;
        /// <summary>
        /// End row on the last gem, null under the same rule as acTopProngs.
        /// </summary>
        private readonly ProngsInLineBorder acBottomProngs;
        /// <summary>
        /// Rows between neighbouring gems: n gems give n-1 rows, so 4 gems give 3, and 0 or 1 gem
        /// gives an empty list.
        /// </summary>
        private readonly List<ProngsInLineBorder> myprongs;
        /// <summary>
        /// Last material set; it is kept only to copy onto the rows and has no getter.
        /// </summary>
        private DisplayMaterial m_DisplayMaterial;

        /// <summary>
        /// Backing value of ShowProngDistance, copied onto every existing row when set.
        /// </summary>
        private bool m_show;
      #endregion

      #region Eventos
      /// <summary>
      /// Raised by the matching Set method after all rows hold the new value, with that value in
      /// Valor.
      /// </summary>
      public event EventHandler<myEvents> OnChangeOneOfThemDiameters;
      public event EventHandler<myEvents> OnChangeOneOfThemHeight;
      public event EventHandler<myEvents> OnChangeOneOfThemHeightUnderGirdle;
      #endregion

      #region Propriedades
      /// <summary>
      /// Write-only: the value is copied onto each between-gem row and each end row that exists.
      /// </summary>
      public DisplayMaterial DisplayMaterial {
        set
        {
          m_DisplayMaterial = value;

          if (myprongs != null)
            for (var i = 0; i < myprongs.Count; i++)
              myprongs[i].DisplayMaterial = m_DisplayMaterial;

          if (acTopProngs != null)
            acTopProngs.DisplayMaterial = m_DisplayMaterial;


          if (acBottomProngs != null)
            acBottomProngs.DisplayMaterial = m_DisplayMaterial;
        }
      }
      public bool ShowProngDistance { get { return m_show; }
        set {
          m_show = value;
          if (myprongs != null)
            for (var i = 0; i < myprongs.Count; i++)
              myprongs[i].ShowProngDistance = m_show;
          if(acTopProngs != null)
            acTopProngs.ShowProngDistance = m_show;
          if (acBottomProngs != null)
            acBottomProngs.ShowProngDistance = m_show;
        }
      }
      #endregion

        #region Metodo Iternos
        /// <summary>
        /// Only calls Clear; a second call finds the between-gem list empty and just disables the
        /// end rows again.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
      /// <summary>
      /// The end-row handlers read the sender's current value and pass it to a Set method, so a
      /// change on one end reaches every row. A sender of another type is ignored.
      /// </summary>
      void acBottomProngs_OnChangeAllHeightUnderGirdle(object sender, EventArgs e)
        {
          if (sender is ProngsInLineBorder){
              ProngsInLineBorder ap = sender as ProngsInLineBorder;
              SetProngHeightUnderGirdle(ap.ProngHeightUnderGirdle);
          }
        }


        void acBottomProngs_OnChangeAllHeight(object sender, EventArgs e)
        {
            if (sender is ProngsInLineBorder)
            {
                ProngsInLineBorder ap = sender as ProngsInLineBorder;
                SetProngHeight(ap.ProngHeight);
            }
        }

        void acBottomProngs_OnChangeAllDiameters(object sender, EventArgs e)
        {
            if (sender is ProngsInLineBorder)
            {
                ProngsInLineBorder ap = sender as ProngsInLineBorder;
                SetProngRadius(ap.ProngRadius);
            }
        }

        /// <summary>
        /// Top-end handlers route to the same Set methods as the bottom-end ones.
        /// </summary>
        void acTopProngs_OnChangeAllHeightUnderGirdle(object sender, EventArgs e)
        {
            if (sender is ProngsInLineBorder)
            {
                ProngsInLineBorder ap = sender as ProngsInLineBorder;
                SetProngHeightUnderGirdle(ap.ProngHeightUnderGirdle);
            }
        }
        void acTopProngs_OnChangeAllHeight(object sender, EventArgs e)
        {
            if (sender is ProngsInLineBorder)
            {
                ProngsInLineBorder ap = sender as ProngsInLineBorder;
                SetProngHeight(ap.ProngHeight);
            }
        }

        void acTopProngs_OnChangeAllDiameters(object sender, EventArgs e)
        {
            if (sender is ProngsInLineBorder)
            {
                ProngsInLineBorder ap = sender as ProngsInLineBorder;
                SetProngRadius(ap.ProngRadius);
            }
        }
        

      /// <summary>
      /// Collects prongs from the between-gem rows in gem order, then the first-gem end row, then
      /// the last-gem end row. For example, 3 gems give 2 + 1 + 1 row lists. A new list is built on
      /// each call.
      /// </summary>
      public List<Prong> GetProngs()
      {
        var p = new List<Prong>();
        foreach (var ap in myprongs)
          p.AddRange(ap.Prongs);

        if (acTopProngs != null)
          p.AddRange(acTopProngs.Prongs);

        if (acBottomProngs != null)
          p.AddRange(acBottomProngs.Prongs);
        return p;
      }

        /// <summary>
        /// Only between-gem rows subscribe to position changes. The sender's x and y come out
        /// through GetPosition and are applied to every between-gem row, never to the end rows.
        /// </summary>
        void myRow_OnChangeAllPosition(object sender, EventArgs e)
        {
            ProngsInLineBorder pr = sender as ProngsInLineBorder;
            if (pr != null)
            {
                double x = 0, y = 0;
                pr.GetPosition(out x, out y);
                SetProngPosition(x, y);
            }
        }

        void myRow_OnChangeAllHeightUnderGirdle(object sender, EventArgs e)
        {
            ProngsInLineBorder pr = sender as ProngsInLineBorder;
            if (pr != null)
            {
                SetProngHeightUnderGirdle( pr.ProngHeightUnderGirdle);
            }
        }

        void myRow_OnChangeAllHeight(object sender, EventArgs e)
        {
            ProngsInLineBorder pr = sender as ProngsInLineBorder;
            if (pr != null)
            {
                SetProngHeight( pr.ProngHeight);
            }
        }

        void myRow_OnChangeAllDiameters(object sender, EventArgs e)
        {
            ProngsInLineBorder pr = sender as ProngsInLineBorder;
            if (pr != null)
            { 
                SetProngRadius(pr.ProngRadius);
            }
        }


      #endregion

        #region Metodos Publicos
        /// <summary>
        /// Disables each row and removes the handlers added in the constructor, so later changes on
        /// a row no longer reach this set. The end-row fields are readonly and stay referenced.
        /// Only the between-gem list is emptied, so GetProngs afterwards returns end-row prongs
        /// alone.
        /// </summary>
        public void Clear()
        {
            for (var i = 0; i < myprongs.Count; i++)
            {
                myprongs[i].Enable = false;
                myprongs[i].OnChangeAllDiameters -= myRow_OnChangeAllDiameters;
                myprongs[i].OnChangeAllHeight -= myRow_OnChangeAllHeight;
                myprongs[i].OnChangeAllHeightUnderGirdle -= myRow_OnChangeAllHeightUnderGirdle;
                myprongs[i].OnChangeAllPosition -= myRow_OnChangeAllPosition;
            }
            if (acTopProngs != null)
            {
                acTopProngs.OnChangeAllDiameters -= acTopProngs_OnChangeAllDiameters;
                acTopProngs.OnChangeAllHeight -= acTopProngs_OnChangeAllHeight;
                acTopProngs.OnChangeAllHeightUnderGirdle -= acTopProngs_OnChangeAllHeightUnderGirdle;
                acTopProngs.Enable = false;
            }
            if (acBottomProngs != null)
            {
                acBottomProngs.OnChangeAllDiameters -= acBottomProngs_OnChangeAllDiameters;
                acBottomProngs.OnChangeAllHeight -= acBottomProngs_OnChangeAllHeight;
                acBottomProngs.OnChangeAllHeightUnderGirdle -= acBottomProngs_OnChangeAllHeightUnderGirdle;
                acBottomProngs.Enable = false;
            }
            myprongs.Clear();
        }

        /// <summary>
        /// Writes the value to every row, then raises OnChangeOneOfThemHeight once. The event fires
        /// even when there are no rows.
        /// </summary>
        public void SetProngHeight(double valor)
        {
            if (myprongs != null)
                for (var i = 0; i < myprongs.Count; i++)
                    myprongs[i].ProngHeight = valor;
            if (acTopProngs != null)
                acTopProngs.ProngHeight = valor;
            if (acBottomProngs != null)
                acBottomProngs.ProngHeight = valor;

            // The event args carry the value just applied: 2.5 sets 2.5 on all rows and reports
            // Valor 2.5.
            myEvents e = new myEvents();
            e.Valor = valor;
            if (OnChangeOneOfThemHeight != null)
                OnChangeOneOfThemHeight(this, e);

        }
        /// <summary>
        /// Same pattern as SetProngHeight, for the height under the girdle.
        /// </summary>
        public void SetProngHeightUnderGirdle(double valor)
        {
            if (myprongs != null)
                for (int i = 0; i < myprongs.Count; i++)
                    myprongs[i].ProngHeightUnderGirdle = valor;
            if (acTopProngs != null)
                acTopProngs.ProngHeightUnderGirdle = valor;
            if (acBottomProngs != null)
                acBottomProngs.ProngHeightUnderGirdle = valor;

            myEvents e = new myEvents();
            e.Valor = valor;
            if (OnChangeOneOfThemHeightUnderGirdle != null)
                OnChangeOneOfThemHeightUnderGirdle(this, e);
        }

        /// <summary>
        /// Applies x and y only to between-gem rows and raises no event, unlike the height and
        /// radius setters.
        /// </summary>
        public void SetProngPosition(double x, double y)
        {

            if (myprongs != null)
                for (int i = 0; i < myprongs.Count; i++)
                    myprongs[i].SetPosition(x,y);
        }

        /// <summary>
        /// The radius goes to all rows, and the event named for diameters reports this same radius
        /// value unchanged.
        /// </summary>
        public void SetProngRadius(double valor)
        {
            if (myprongs != null)
                for (var i = 0; i < myprongs.Count; i++)
                    myprongs[i].ProngRadius = valor;
            if (acTopProngs != null)
                acTopProngs.ProngRadius = valor;
            if (acBottomProngs != null)
                acBottomProngs.ProngRadius = valor;

            myEvents e = new myEvents();
            e.Valor = valor;
            if (OnChangeOneOfThemDiameters != null)
                OnChangeOneOfThemDiameters(this, e);
        }
        /// <summary>
        /// Copies the base curve to every row; no event is raised.
        /// </summary>
        public void SetProngBaseCurve(BaseCurves baseCurve)
        {
            if (myprongs != null)
              for (var i = 0; i < myprongs.Count; i++)
                myprongs[i].BaseCurve = baseCurve;
            if (acTopProngs != null)
                acTopProngs.BaseCurve = baseCurve;
            if (acBottomProngs != null)
                acBottomProngs.BaseCurve = baseCurve;
        }
        /// <summary>
        /// Only the two end rows take the rotation flag. With fewer than two gems this does
        /// nothing.
        /// </summary>
        public void SetRotationEnds(bool b)
        {
            if (acTopProngs != null)
                acTopProngs.Rotate = b;
            if (acBottomProngs != null)
                acBottomProngs.Rotate = b;
        }
        #endregion

      /// <summary>
      /// Keeps the caller's list reference, not a copy, but the rows are built only here and are
      /// not rebuilt if that list changes later.
      /// </summary>
      public ProngInLineSet(List<Gem> gems)
      {
        myGems = gems;

        myprongs = new List<ProngsInLineBorder>();
        // The Count - 1 bound pairs each gem with the next; with 3 gems, i runs 0 and 1, giving
        // rows (0,1) and (1,2).
        for(var i = 0; i < myGems.Count - 1; i++)
        {
          Gem gem0 = myGems[i];
          Gem gem1 = myGems[i + 1];

          var myRow = new ProngsInLineBorder(gem0, gem1);
          // Each row is enabled and hooked before it is stored, so Clear can unhook every row it
          // finds in the list.
          myRow.Enable = true;
          myRow.OnChangeAllDiameters += myRow_OnChangeAllDiameters;
          myRow.OnChangeAllHeight += myRow_OnChangeAllHeight;
          myRow.OnChangeAllHeightUnderGirdle += myRow_OnChangeAllHeightUnderGirdle;
          myRow.OnChangeAllPosition += myRow_OnChangeAllPosition;

          myprongs.Add(myRow);
        }

        // End rows need at least two gems. With one gem there are neither end rows nor between-gem
        // rows, and both end fields stay null.
        if(myGems.Count > 1){
            // Rowend start
          acTopProngs = new ProngsInLineBorder(myGems[0], false);
          acTopProngs.Enable = true;
          acTopProngs.OnChangeAllDiameters += acTopProngs_OnChangeAllDiameters;
          acTopProngs.OnChangeAllHeight += acTopProngs_OnChangeAllHeight;
          acTopProngs.OnChangeAllHeightUnderGirdle += acTopProngs_OnChangeAllHeightUnderGirdle; 
            // Rowend end
           acBottomProngs = new ProngsInLineBorder(myGems[myGems.Count - 1], false);
           acBottomProngs.Enable = true;
           acBottomProngs.OnChangeAllDiameters += acBottomProngs_OnChangeAllDiameters;
           acBottomProngs.OnChangeAllHeight += acBottomProngs_OnChangeAllHeight;
           acBottomProngs.OnChangeAllHeightUnderGirdle += acBottomProngs_OnChangeAllHeightUnderGirdle;
        }
      }
    }
}
