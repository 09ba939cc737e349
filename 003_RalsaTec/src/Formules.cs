/*
 * Computes volumes, bottom and wall areas and the Druk quantities for round, rectangular and
 * trapezoid shapes as functions of X. The functions are pure statics with no shared state, so call
 * order never matters. Every method taking Z branches on Z > 0, which keeps all divisions by Z off
 * the Z ≤ 0 path; there a simple product with L is used. For Z > 0 a piecewise closed form is
 * picked by comparing X with Z and with the shape's top (2R or H). Several methods then add a term
 * that is linear in X above that top.
 */
using System;

namespace RalsaTec
{
    public static class Formules
    {
        /*PIPE*/

        public static double VolumeRondLiggend(double R, double L, double Z, double X)
        {
            double V = 0;

            // With X capped at 2R + Z, the term added above 2R is at most πR²·Z·L/Z = πR²L.
            if (X > (2 * R) + Z)
                X = (2 * R) + Z;

            if (Z > 0)
            {
                if (X > Z)
                {
                    if (X > 2 * R)
                    {
                        V = L * ((28.274333882308138 * Math.Pow(R, 3)) - (3 * Math.Pow(R, 2) * X * Math.PI) + (3 * Math.Pow(R, 2) * Math.PI * Z) - (6 * Math.Pow(R, 3) * Math.Asin((R - X + Z) / R)) + (6 * Math.Pow(R, 2) * X * Math.Asin((R - X + Z) / R)) - (6 * Math.Pow(R, 2) * Z * Math.Asin((R - X + Z) / R)) - (6 * Math.Sqrt((X - Z) * (-X + (2 * R) + Z) / Math.Pow(R, 2)) * Math.Pow(R, 3)) + 2 * Math.Pow((X - Z) * (-X + (2 * R) + Z), 1.5)) / Z / 6;
                    }
                    else
                    {
                        V = L * ((3 * Math.Pow(R, 2) * Math.PI * Z) - (6 * Math.Pow(R, 3) * Math.Asin((R - X + Z) / R)) + (6 * Math.Pow(R, 2) * X * Math.Asin((R - X + Z) / R)) - (6 * Math.Pow(R, 2) * Z * Math.Asin((R - X + Z) / R)) - (6 * Math.Sqrt((X - Z) * (-X + 2 * R + Z) / Math.Pow(R, 2)) * Math.Pow(R, 3)) + (6 * Math.Sqrt(X * (-X + 2 * R) / Math.Pow(R, 2)) * Math.Pow(R, 3)) + (6 * Math.Pow(R, 3) * Math.Asin((R - X) / R)) - (6 * Math.Pow(R, 2) * X * Math.Asin((R - X) / R)) + (2 * Math.Pow((X - Z) * (-X + 2 * R + Z), 1.5)) - (2 * Math.Pow((X * (-X + 2 * R)), 1.5))) / Z / 6;
                    }
                }
                else
                {
                    if (X > 2 * R)
                    {
                        V = 1 / Z * L * Math.PI * Math.Pow(R, 3);
                    }
                    else
                    {
                        V = L * ((6 * Math.Pow(R, 3) * Math.Asin((R - X) / R)) - (6 * Math.Pow(R, 2) * X * Math.Asin((R - X) / R)) + (6 * Math.Sqrt(X * (-X + 2 * R) / Math.Pow(R, 2)) * Math.Pow(R, 3)) - (9.42477796076938 * Math.Pow(R, 3)) + (3 * Math.Pow(R, 2) * X * Math.PI) - (2 * Math.Pow(X * (-X + 2 * R), 1.5))) / Z / 6;
                    }
                }


                // Math.Asin gives NaN outside [−1, 1], and adding to NaN stays NaN. In that case
                // only the linear term above 2R is kept.
                if (X > 2 * R)
                {
                    if (Double.IsNaN(V))
                    {
                        V = Math.PI * Math.Pow(R, 2) * (X - 2 * R) * L / Z;
                    }
                    else
                    {
                        V = V + Math.PI * Math.Pow(R, 2) * (X - 2 * R) * L / Z;
                    }
                }
            }
            else
            {
                // For Z ≤ 0 this is the area of a circle segment of height X times L; X = R gives
                // πR²/2·L.
                V = Math.Pow(R, 2) * Math.Acos((R - X) / R) * L - (R - X) * Math.Sqrt(-Math.Pow(X, 2) + 2 * R * X) * L;
            }

            return V;
        }

        public static double VolumeRondStaand(double R, double L, double X)
        {
            double V = 0;

            // Uses πR² times X, with X limited to L; R = 1, L = 2, X = 3 gives 2π.
            if (X > L)
            {
                V = Math.PI * Math.Pow(R, 2) * L;
            }
            else
            {
                V = Math.PI * Math.Pow(R, 2) * X;
            }

            return V;
        }

        public static double VolumeRechthoekLiggend(double L, double B, double H, double Z, double X)
        {
            double V = 0;

            if (X > H + Z)
                X = H + Z;

            if (Z > 0)
            {
                if (X > Z)
                {
                    if (X > H)
                    {
                        V = (-B * Z / L * (Math.Pow(L, 2) - Math.Pow(X - H, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2)) / 2) + B * X * (L - (X - H) * L / Z);
                    }
                    else
                    {
                        // For Z < X ≤ H the result is B·X·L less the constant B·Z·L/2; B = 2, L =
                        // 10, Z = 1, X = 3 gives 60 − 10 = 50.
                        V = -B * Z * L / 2 + B * X * L;
                    }
                }
                else
                {
                    if (X > H)
                    {
                        V = -B * Z / L * (Math.Pow(X, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2) - Math.Pow(X - H, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2)) / 2 + B * X * (X * L / Z - (X - H) * L / Z);
                    }
                    else
                    {
                        // Grows quadratically as B·L·X²/(2Z); at X = Z it equals B·Z·L/2, the same
                        // value the Z < X ≤ H formula gives there.
                        V = B / Z * L * Math.Pow(X, 2) / 2;
                    }
                }

                // Above H the term B·H·(X − H)·L/Z is added, or used alone if V is NaN.
                if (X > H)
                {
                    if (Double.IsNaN(V))
                    {
                        V = B * H * (X - H) * L / Z;
                    }
                    else
                    {
                        V = V + B * H * (X - H) * L / Z;
                    }
                }
            }
            else
            {
                // Z ≤ 0 gives B·X·L, with X already capped at H + Z.
                V = B * X * L;
            }

            return V;
        }
        
        public static double VolumeRechthoekStaand(double L, double B, double H, double X)
        {
            double V = 0;

            // X is limited to H, so any X above H returns the full H·B·L.
            if (X > H)
            {
                V = H * B * L;
            }
            else
            {
                V = X * B * L;
            }

            return V;
        }

        public static double VolumeTrapezium(double L, double B, double H, double T, double Z, double X)
        {
            double V = 0;

            // X is capped at H + Z, but unlike the rectangle no extra term is added above H.
            if (X > H + Z)
                X = H + Z;

            if (Z > 0)
            {
                if (X > Z)
                {
                    V = T * Z * Z * L / 3 + ((-(2 * T * X + 2 * B) * Z / L / 2 - T * Z / L * X) * L * L / 2) + ((2 * T * X + 2 * B) * X * L / 2);
                }
                else
                {
                    V = T / Z * L * Math.Pow(X, 3) / 3 + ((-(2 * T * X + 2 * B) * Z / L / 2 - T * Z / L * X) * Math.Pow(X, 2) * Math.Pow(L, 2) * Math.Pow(Z, -2) / 2) + ((2 * T * X + 2 * B) * Math.Pow(X, 2) * L / Z / 2);
                }
            }
            else
            {
                // Z ≤ 0 gives (T·X + B)·X·L; T = 1, B = 2, X = 3, L = 10 gives 150.
                V = (2 * T * X + 2 * B) * X * L / 2;
            }

            return V;
        }

        /*BECK*/

        public static double VolumeVijver(double L, double B, double TL, double TK, double X)
        {
            // Has no cap or branch: a cubic in X that is 0 at X = 0. With every dimension 1 and X
            // = 1 it gives 4/3 + 3 ≈ 4.33.
            double V = (4 * TL * TK * Math.Pow(X, 3) / 3) + (L * TL * Math.Pow(X, 2)) + (B * TK * Math.Pow(X, 2)) + (L * B * X);

            return V;
        }






        public static double BodemOppervlakRondLiggend(double R, double L, double T, double Z, double X)
        {
            double B = 0;

            if (X > ((2 * R) + Z))
            {
                X = (2 * R) + Z;
            }

            if (Z > 0)
            {
                // BreedteWand is linear in X with slope L/Z and reaches L at X = Z + R −
                // R·cos(T/2). From there the result is fixed at T·R·L, with T used in radians.
                Double BreedteWand = (Math.Cos(T / 2) * R - R + X) / Z * L;

                if (BreedteWand > L)
                {
                    B = T * R * L;
                }
                else
                {

                    if (X > Z)
                    {
                        if (BreedteWand > 0)
                        {
                            B = -R * L * (2 * Math.Cos(T / 2) * Math.Acos(Math.Cos(T / 2)) * R - 2 * Math.Sqrt(-Math.Pow(Math.Cos(T / 2), 2) + 1) * R + 2 * R * Math.Asin((R - X + Z) / R) - 2 * X * Math.Asin((R - X + Z) / R) + 2 * Z * Math.Asin((R - X + Z) / R) + 2 * Math.Sqrt((X - Z) * (2 * R - X + Z) / Math.Pow(R, 2)) * R - R * Math.PI + X * Math.PI - Z * Math.PI) / Z;
                        }
                        else
                        {
                            B = -R * L * (2 * R * Math.Asin((R - X + Z) / R) - 2 * X * Math.Asin((R - X + Z) / R) + 2 * Z * Math.Asin((R - X + Z) / R) + 2 * Math.Sqrt((X - Z) * (2 * R - X + Z) / Math.Pow(R, 2)) * R - 2 * Math.Sqrt((X * (2 * R - X)) / Math.Pow(R, 2)) * R - 2 * R * Math.Asin((R - X) / R) + 2 * X * Math.Asin((R - X) / R) - Z * Math.PI) / Z;
                        }
                    }
                    else
                    {
                        if (BreedteWand > 0)
                        {
                            B = 2 * L * Math.Pow(R, 2) * (-Math.Acos(Math.Cos(T / 2)) * Math.Cos(T / 2) + Math.Sqrt(-Math.Pow(Math.Cos(T / 2), 2) + 1)) / Z;
                        }
                        else
                        {
                            B = (2 * Math.Sqrt(X * (2 * R - X) / Math.Pow(R, 2)) * R + 2 * R * Math.Asin((R - X) / R) - 2 * X * Math.Asin((R - X) / R) - R * Math.PI + X * Math.PI) * R / Z * L;
                        }
                    }

                    // For a positive BreedteWand the strip T·R·BreedteWand is added, or used alone
                    // when the closed form is NaN.
                    if (BreedteWand > 0)
                    {
                        if (Double.IsNaN(B))
                        {
                            B = T * R * BreedteWand;
                        }
                        else
                        {
                            B = B + (T * R * BreedteWand);
                        }
                    }
                }
            }
            else
            {
                // At X = XCoordCit the arc 2R·acos((R − X)/R) equals T·R, so above it the result
                // is capped at T·R·L. With T = π, R = 1 and X = 0.5 it gives 2π/3·L.
                Double XCoordCit = -Math.Cos(T / 2) * R + R;

                if (X > XCoordCit)
                {
                    B = T * R * L;
                }
                else
                {
                    B = 2 * R * Math.Acos((R - X) / R) * L;
                }
            }

            return B;
        }

        public static double OppervlakRondLiggend(double R, double L, double Z, double X)
        {
            double B = 0;

            if (X > (2 * R) + Z)
                X = (2 * R) + Z;

            if (Z > 0)
            {
                if (X > Z)
                {
                    if (X > 2 * R)
                    {
                        B = -R * L * (2 * R * Math.Asin((R - X + Z) / R) - 2 * X * Math.Asin((R - X + Z) / R) + 2 * Z * Math.Asin((R - X + Z) / R) + 2 * Math.Sqrt((X - Z) * (2 * R - X + Z) / Math.Pow(R, 2)) * R - 9.42477796076938 * R + X * Math.PI - Z * Math.PI) / Z;
                    }
                    else
                    {
                        B = -R * L * (2 * R * Math.Asin((R - X + Z) / R) - 2 * X * Math.Asin((R - X + Z) / R) + 2 * Z * Math.Asin((R - X + Z) / R) + 2 * Math.Sqrt((X - Z) * (2 * R - X + Z) / Math.Pow(R, 2)) * R - 2 * Math.Sqrt(X * (2 * R - X) / Math.Pow(R, 2)) * R - 2 * R * Math.Asin((R - X) / R) + 2 * X * Math.Asin((R - X) / R) - Z * Math.PI) / Z;
                    }
                }
                else
                {
                    if (X > 2 * R)
                    {
                        // Here Z is at least X, which exceeds 2R, so a constant 2πR²L/Z is used
                        // before the term added below.
                        B = (2 * Math.PI * Math.Pow(R, 2)) / Z * L;
                    }
                    else
                    {
                        B = -(R * Math.PI - X * Math.PI - 2 * Math.Sqrt(X * (2 * R - X) / Math.Pow(R, 2)) * R - 2 * R * Math.Asin((R - X) / R) + 2 * X * Math.Asin((R - X) / R)) * R * L / Z;
                    }
                }


                // Above 2R the term 2πR·(X − 2R)·L/Z is added, or used alone if B is NaN.
                if (X > 2 * R)
                {
                    if (Double.IsNaN(B))
                    {
                        B = 2 * Math.PI * R * (X - 2 * R) * L / Z;
                    }
                    else
                    {
                        B = B + 2 * Math.PI * R * (X - 2 * R) * L / Z;
                    }
                }
            }
            else
            {
                // The arc 2R·acos((R − X)/R) times L; X = 2R gives the full circumference 2πR·L.
                B = 2 * R * Math.Acos((R - X) / R) * L;
            }

            return B;
        }

        public static double BodemOppervlakRondStaand(double R)
        {
            double B = 0;

            B = Math.PI * Math.Pow(R, 2);

            return B;
        }

        public static double WandOppervlakRondStaand(double R, double L, double X)
        {
            // Uses 2πR times X, with X limited to L.
            if (X > L)
                X = L;

            double B = 2 * Math.PI * R * X;

            return B;
        }

        public static double BodemOppervlakRechthoekLiggend(double L, double B, double Z, double X)
        {
            double V = 0;

            // X is not capped here. With Z > 0 the result grows linearly as B·L·X/Z up to X = Z
            // and stays B·L after that; B = 2, L = 10, Z = 4, X = 1 gives 5.
            if (Z > 0)
            {
                if (X > Z)
                {
                    V = B * L;
                }
                else
                {
                    V = B * X * L / Z;
                }
            }
            else
            {
                V = B * L;
            }

            return V;
        }

        public static double WandOppervlakRechthoekLiggend(double L, double H, double Z, double X)
        {
            double B = 0;

            if (X > H + Z)
                X = H + Z;

            if (Z > 0)
            {
                if (X > Z)
                {
                    if (X > H)
                    {
                        B = 2 * X * (L - (X - H) * L / Z) - (Z / L * (Math.Pow(L, 2) - Math.Pow(X - H, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2)));
                    }
                    else
                    {
                        // At X = Z this gives L·Z, which matches the X²·L/Z of the X ≤ Z branch.
                        B = 2 * X * L - L * Z;
                    }
                }
                else
                {
                    if (X > H)
                    {
                        B = 2 * X * (X * L / Z - (X - H) * L / Z) - (Z / L * (Math.Pow(X, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2) - Math.Pow(X - H, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2)));
                    }
                    else
                    {
                        B = Math.Pow(X, 2) * L / Z;
                    }
                }

                // Above H the term 2H·(X − H)·L/Z is added, or used alone if B is NaN.
                if (X > H)
                {
                    if (Double.IsNaN(B))
                    {
                        B = 2 * H * (X - H) * L / Z;
                    }
                    else
                    {
                        B = B + 2 * H * (X - H) * L / Z;
                    }
                }
            }
            else
            {
                // Z ≤ 0 gives 2·X·L, with X capped at H + Z.
                B = 2 * X * L;
            }

            return B;
        }

        public static double BodemOppervlakRechthoekStaand(double L, double B)
        {
            double O = B * L;

            return O;
        }

        public static double WandOppervlakRechthoekStaand(double L, double B, double H, double X)
        {
            if (X > H)
                X = H;

            // Perimeter times min(X, H); L = 3, B = 2, X = 5, H = 4 gives 10·4 = 40.
            double O = (2 * B + 2 * L) * X;

            return O;
        }

        public static double BodemOppervlakTrapezium(double L, double B, double Z, double X)
        {
            double V = 0;

            // Same rule as the lying rectangle bottom: linear up to X = Z, then B·L.
            if (Z > 0)
            {
                if (X > Z)
                {
                    V = B * L;
                }
                else
                {
                    V = B * X * L / Z;
                }
            }
            else
            {
                V = B * L;
            }

            return V;
        }

        public static double WandOppervlakTrapezium(double L, double H, double T, double Z, double X)
        {
            double B = 0;

            if (X > H + Z)
                X = H + Z;

            // Each branch is the rectangle wall formula scaled by √(T² + 1), so T = 0 gives
            // exactly the rectangle results. For Z ≤ 0, T = 0.75 (factor 1.25), X = 2 and L = 10
            // give 50.
            if (Z > 0)
            {
                if (X > Z)
                {
                    B = -Z * L * Math.Sqrt(T * T + 1) + 2 * X * Math.Sqrt(T * T + 1) * L;
                }
                else
                {
                    B = 1 / Z * L * Math.Sqrt(T * T + 1) * X * X;
                }
            }
            else
            {
                B = 2 * X * Math.Sqrt(T * T + 1) * L;
            }

            return B;
        }





        /*DRUKLIJNEN*/

        public static double DrukRondLiggend(double R, double L, double Z, double X)
        {
            double D = 0;

            double XPriem = 0;

            // X is capped at 2R + Z, as in the volume and area methods.
            if (X > (2 * R) + Z)
            {
                XPriem = X;
                X = (2 * R) + Z;
            }

            if (Z > 0)
            {
                if (X > Z)
                {
                    if (X > 2 * R)
                    {
                        D = -L * R * ((6 * Math.Asin((R - X + Z) / R) * Math.Pow(R, 2)) - (4 * Math.Pow(X, 2) * Math.Asin((R - X + Z) / R)) + (8 * X * Z * Math.Asin((R - X + Z) / R)) - (4 * Math.Pow(Z, 2) * Math.Asin((R - X + Z) / R)) + (6 * Math.Sqrt((X - Z) * (-X + (2 * R) + Z) / Math.Pow(R, 2)) * Math.Pow(R, 2)) + (2 * Math.Sqrt((X - Z) * (-X + (2 * R) + Z) / Math.Pow(R, 2)) * X * R) - (2 * Math.Sqrt((X - Z) * (-X + (2 * R) + Z) / Math.Pow(R, 2)) * Z * R) - (40.840704496667314 * Math.Pow(R, 2)) + (2 * Math.Pow(X, 2) * Math.PI) - (4 * X * Z * Math.PI) + (2 * Math.Pow(Z, 2) * Math.PI)) / Z / 8;
                    }
                    else
                    {
                        D = -L * R * ((3 * Math.Asin((R - X + Z) / R) * Math.Pow(R, 2)) - (2 * Math.Pow(X, 2) * Math.Asin((R - X + Z) / R)) + (4 * X * Z * Math.Asin((R - X + Z) / R)) - (2 * Math.Pow(Z, 2) * Math.Asin((R - X + Z) / R)) + (3 * Math.Sqrt((X - Z) * (-X + 2 * R + Z) / Math.Pow(R, 2)) * Math.Pow(R, 2)) + (Math.Sqrt((X - Z) * (-X + 2 * R + Z) / Math.Pow(R, 2)) * X * R) - (Math.Sqrt((X - Z) * (-X + 2 * R + Z) / Math.Pow(R, 2)) * Z * R) - (3 * Math.Asin((R - X) / R) * Math.Pow(R, 2)) + (2 * Math.Pow(X, 2) * Math.Asin((R - X) / R)) - (3 * Math.Sqrt(X * (-X + 2 * R) / Math.Pow(R, 2)) * Math.Pow(R, 2)) - (Math.Sqrt(X * (-X + 2 * R) / Math.Pow(R, 2)) * X * R) - (2 * X * Z * Math.PI) + (Math.Pow(Z, 2) * Math.PI)) / Z / 4;
                    }
                }
                else
                {
                    if (X > 2 * R)
                    {
                        // Here Z is at least X, which exceeds 2R, so a constant 1.25πR³L/Z is used
                        // before the term added below.
                        D = (1.25 * Math.Pow(R, 3)) * Math.PI * L / Z;
                    }
                    else
                    {
                        D = -L * R * ((9.42477796076938 * Math.Pow(R, 2)) - (2 * Math.Pow(X, 2) * Math.PI) - (6 * Math.Asin((R - X) / R) * Math.Pow(R, 2)) + (4 * Math.Pow(X, 2) * Math.Asin((R - X) / R)) - (6 * Math.Sqrt(X * (-X + 2 * R) / Math.Pow(R, 2)) * Math.Pow(R, 2)) - (2 * Math.Sqrt(X * (-X + 2 * R) / Math.Pow(R, 2)) * X * R)) / Z / 8;
                    }
                }


                // Above 2R the term 2πR²·(X − 2R)·L/Z is added, or used alone if D is NaN.
                if (X > 2 * R)
                {
                    if (Double.IsNaN(D))
                    {
                        D = (2 * Math.PI * Math.Pow(R, 2)) * (X - 2 * R) * L / Z;
                    }
                    else
                    {
                        D = D + (2 * Math.PI * Math.Pow(R, 2)) * (X - 2 * R) * L / Z;
                    }
                }
            }
            else
            {
                // Z ≤ 0 gives R·acos((R − X)/R)·X·L; R = 1, X = 1 gives π/2·L.
                D = R * Math.Acos((R - X) / R) * X * L;
            }

            return D;
        }

        public static double DrukRechthoekLiggend(double L, double B, double H, double Z, double X)
        {
            double D = 0;

            double XPriem = 0;

            if (X > H + Z)
            {
                XPriem = X;
                X = H + Z;
            }

            if (Z > 0)
            {
                if (X > Z)
                {
                    if (X > H)
                    {
                        D = Math.Pow(Z, 2) * Math.Pow(L, -2) * (Math.Pow(L, 3) - Math.Pow(X - H, 3) * Math.Pow(L, 3) * Math.Pow(Z, -3)) / 3 + ((-(B + X) * Z / L - Z / L * X) * (Math.Pow(L, 2) - Math.Pow(X - H, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2)) / 2) + ((B + X) * X * (L - (X - H) * L / Z));
                    }
                    else
                    {
                        D = Math.Pow(Z, 2) * L / 3 + ((-(B + X) * Z / L - Z / L * X) * Math.Pow(L, 2) / 2) + ((B + X) * X * L);
                    }
                }
                else
                {
                    if (X > H)
                    {
                        D = Math.Pow(Z, 2) * Math.Pow(L, -2) * (Math.Pow(X, 3) * Math.Pow(L, 3) * Math.Pow(Z, -3) - Math.Pow(X - H, 3) * Math.Pow(L, 3) * Math.Pow(Z, -3)) / 3 + ((-(B + X) * Z / L - Z / L * X) * (Math.Pow(X, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2) - Math.Pow(X - H, 2) * Math.Pow(L, 2) / Math.Pow(Z, 2)) / 2) + ((B + X) * X * (X * L / Z - (X - H) * L / Z));
                    }
                    else
                    {
                        D = 1 / Z * L * Math.Pow(X, 3) / 3 + ((-(B + X) * Z / L - Z / L * X) * Math.Pow(X, 2) * Math.Pow(L, 2) * Math.Pow(Z, -2) / 2) + ((B + X) * Math.Pow(X, 2) * L / Z);
                    }
                }

                // Above H the term (B + H)·H·(X − H)·L/Z is added, or used alone if D is NaN.
                if (X > H)
                {
                    if (Double.IsNaN(D))
                    {
                        D = (B + H) * H * (X - H) * L / Z;
                    }
                    else
                    {
                        D = D + (B + H) * H * (X - H) * L / Z;
                    }
                }
            }
            else
            {
                // Z ≤ 0 gives (B + X)·X·L; B = 2, X = 3, L = 10 gives 150.
                D = (B + X) * X * L;
            }

            return D;
        }

        public static double DrukRondStaand(double R, double L, double X)
        {
            double D = 0;

            if (X > L)
                X = L;

            // Here X ≤ L; R = 1, X = 2 gives 4π + 2π = 6π.
            D = Math.PI * R * Math.Pow(X, 2) + Math.PI * Math.Pow(R, 2) * X;

            return D;
        }

        public static double DrukRechthoekStaand(double L, double B, double H, double X)
        {
            double D = 0;

            if (X > H)
                X = H;

            // Here X ≤ H, giving B·L·X + (B + L)·X²; L = 3, B = 2, X = 1 gives 6 + 5 = 11.
            D = B * L * X + B * Math.Pow(X, 2) + L * Math.Pow(X, 2);

            return D;
        }
    }
}
