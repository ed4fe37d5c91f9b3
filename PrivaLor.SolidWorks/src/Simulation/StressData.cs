/*
 * Immutable record holding one id's stress results: six component values, three principal
 * stresses, von Mises and intensity, all set once by an internal constructor.
 */
namespace PrivaLor.SolidWorks.Simulation
{
    public record StressData
    {
        /// <summary>
        /// Arguments are taken by position, with p1, p2 and p3 going to the first, second and third
        /// principal stress properties; since every argument after id is a double, swapped
        /// arguments still compile.
        /// </summary>
        internal StressData(int id, double sx, double sy, double sz, double txy, double tyz, double txz, double p1, double p2, double p3, double vonMises, double intensity)
        {
            Id = id;
            Sx = sx;
            Sy = sy;
            Sz = sz;
            Txy = txy;
            Tyz = tyz;
            Txz = txz;
            FirstPrincipleStress = p1;
            SecondPrincipleStress = p2;
            ThirdPrincipleStress = p3;
            VonMises = vonMises;
            Intensity = intensity;
        }

        public int Id { get; }
        public double Sx { get; }
        public double Sy { get; }
        public double Sz { get; }
        public double Txy { get; }
        public double Tyz { get; }
        public double Txz { get; }
        public double FirstPrincipleStress { get; }
        public double SecondPrincipleStress { get; }
        public double ThirdPrincipleStress { get; }
        public double VonMises { get; }
        public double Intensity { get; }

    }
}
