/*
 * Computes the weight of solid geometry from its volume and a material's density, then derives
 * processed, moulded and finished weights by taking away configured percentages in turn, stored in
 * grams or pennyweights according to the weight unit setting. The three geometry constructors each
 * gather an absolute volume and stop early, leaving every weight at zero, on null input, missing
 * mass properties, a volume not above zero or a density not above zero. The weights are fixed at
 * construction and only read afterwards; the static members convert between grams and pennyweights
 * and format a value with the current unit label.
 */
using System;
using Rhino.Geometry;
using EvroTra;
using EvroTra.Materials;

namespace EvroTra
{
    [Serializable]
    public class Weight
    {
        private double m_volumen;
        private double m_densitat;

        private double m_weightRough;       //peso en bruto
        private double m_weightProcessed;   //peso procesado
        private double m_weightMoulded;     //peso sacado de molde
        private double m_weightFinnished;   //peso al acabado
               
        /// <summary>
        /// constructor
        /// </summary>
        public Weight()
        {
            m_weightRough = 0d;
            m_weightProcessed = 0d;
            m_weightMoulded = 0d;
            m_weightFinnished = 0d;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public Weight(Brep[] breps, EvsaVanMaterial material)
        {           
            if ((breps == null))
                return;

            //obtenemos en volumen conjunto de todos los breps
            for (int i = 0; i < breps.Length; i++)
            {
                Brep brep = breps[i];
                if ((brep != null))
                {
                    VolumeMassProperties vmp = VolumeMassProperties.Compute(brep);
                    // Absolute values keep volumes of inward-facing solids from subtracting; null
                    // breps and those without mass properties add nothing to the sum.
                    if (vmp != null)
                        m_volumen += Math.Abs(vmp.Volume);
                }
            }

            if (m_volumen <= 0.0)
                return;

            // The material is read only once the volume is known to be positive.
            this.m_densitat = material.Density;
            if (m_densitat <= 0)
                return;

            CalculateWeights();
        }

        /// <summary>
        /// constructor
        /// </summary>
        public Weight(Brep brep, EvsaVanMaterial material)
        {
            if ((brep == null))
                return;

            VolumeMassProperties vmp = VolumeMassProperties.Compute(brep);
            if (vmp == null)
                return;

            this.m_volumen = Math.Abs(vmp.Volume);
            if (m_volumen <= 0.0)
            {
                return;
            }

            this.m_densitat = material.Density;
            if (m_densitat <= 0)
                return;

            CalculateWeights();
        }

        /// <summary>
        /// constructor
        /// </summary>
        public Weight(Mesh mesh, EvsaVanMaterial material)
        {
            if ((mesh == null))
                return;

            VolumeMassProperties vmp = VolumeMassProperties.Compute(mesh);
            if (vmp == null)
                return;

            this.m_volumen = Math.Abs(vmp.Volume);
            if (m_volumen <= 0.0)
            {
                return;
            }
            
            this.m_densitat = material.Density;
            if (m_densitat <= 0)
                return;

            CalculateWeights();
        }

        private void CalculateWeights()
        {
            // Volume times density divided by 1000; for example a volume of 500 and a density of
            // 10 give 5 grams.
            m_weightRough = m_volumen * m_densitat;
            m_weightRough = m_weightRough / 1000;

            // Each stage removes its percentage from the previous stage's result, so losses
            // compound: with 10 g rough and 5, 10 and 0 percent the stages give 9.5, 8.55 and 8.55
            // g.
            this.m_weightProcessed = m_weightRough - m_weightRough * Kernel.Settings.WeightProcessedPercentage / 100;
            this.m_weightMoulded = m_weightProcessed - m_weightProcessed * Kernel.Settings.WeightMoldPercentage / 100;
            this.m_weightFinnished = m_weightMoulded - m_weightMoulded * Kernel.Settings.WeightFinnishedPercentage / 100;

            //paso de gramos a dwt
            if (Kernel.Settings.WeightUnit == EvsaVanSettings.WeightUnits.Dwt)
            {
                // Converting after all percentages are applied means the stored values are in dwt
                // only when the setting says so at construction time.
                this.m_weightRough = GramsToDWT(m_weightRough);
                this.m_weightProcessed = GramsToDWT(m_weightProcessed);
                this.m_weightMoulded = GramsToDWT(m_weightMoulded);
                this.m_weightFinnished = GramsToDWT(m_weightFinnished);
            }
        }

        /// <summary>
        /// retorna el peso en bruto de la totalidad de breps
        /// </summary>
        public double GetWeightRough()      
        {            
            return this.m_weightRough;
        }

        /// <summary>
        /// retorna el peso procesado
        /// </summary>
        public double GetWeightProcessed()
        {
            return this.m_weightProcessed;
        }

        /// <summary>
        /// retorna el peso después de sacar las piezas de molde
        /// </summary>
        public double GetWeightMoulded()
        {
            return this.m_weightMoulded;
        }       

        /// <summary>
        /// retorna el peso al acabado
        /// </summary>
        public double GetWeightFinnished()
        {
            return this.m_weightFinnished;
        }

        #region Conversions
        public static double GramsToDWT(double weightInGrams)
        {
            // About 0.643 pennyweights per gram, so 10 g gives roughly 6.43 dwt.
            return (weightInGrams * 0.643014931);
        }

        public static double DWTtoGrams(double weightInDWT)
        {
            return (weightInDWT / 0.643014931);
        }

        public static string ToString(double weight)
        {
            // The value is rounded to two decimals and labelled with the unit currently set, so
            // callers must pass it already in that unit.
            weight = Math.Round(weight, 2);
            string units = Strings.Grams;
            if (Kernel.Settings.WeightUnit == EvsaVanSettings.WeightUnits.Dwt)
                units = Strings.Dwt;

            return String.Format(Strings._0_1, weight, units);
        } 
        #endregion
    }
}
