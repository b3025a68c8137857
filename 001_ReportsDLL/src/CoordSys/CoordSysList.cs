using System;
using System.Collections.Generic;
using System.IO;

namespace CSTransform
{
    /// <summary>
    /// The coordinate systems made so far (by datum) and the list the CoordSys report variable offers.
    /// </summary>
    static class CoordSysList
    {
        private const string NoSetFavValSel = "NoSetFavValSel";

        private static List<CoordSys> Items = new List<CoordSys>();
        private static List<string> Failed = new List<string>();
        private static List<string> FavoritesKeys = new List<string>();
        private static List<string> FavoritesValues = new List<string>();

        public static string FavoritesValueSelected = "";

        private static CoordSys Find(string ADatum)
        {
            foreach (CoordSys CS in Items)
                if (CS.Datum == ADatum)
                    return CS;
            return null;
        }

        /// <summary>
        /// The coordinate system made for that datum, made now if it is not yet; null where it can't be made.
        /// The first name given to a datum stays.
        /// </summary>
        public static CoordSys GetOrAddCoordSys(string ADatum, string AName)
        {
            string D = (ADatum ?? "").Trim();
            if (D == "" || Failed.Contains(D))
                return null;
            CoordSys Res = Find(D);
            if (Res != null)
                return Res;
            Res = new CoordSys();
            if (!Res.GetCoorSys(AName, D))
            {
                Res.Free();
                Failed.Add(D);
                return null;
            }
            Items.Add(Res);
            return Res;
        }

        /// <summary>
        /// Adds a made coordinate system to the list (or frees it where its datum is there already)
        /// and to the favorites, under its own name (its datum where it has none).
        /// </summary>
        private static CoordSys AddFavorite(CoordSys ACS)
        {
            CoordSys Res = Find(ACS.Datum);
            if (Res == null)
            {
                Items.Add(ACS);
                Res = ACS;
            }
            else if (Res != ACS)
                ACS.Free();
            if (!FavoritesKeys.Contains(Res.Datum))
            {
                FavoritesKeys.Add(Res.Datum);
                FavoritesValues.Add(ACS.Name != "" ? ACS.Name : ACS.Datum);
            }
            return Res;
        }

        /// <summary>
        /// ARENRAVEL: a JCS file, "datum^name^epoch" (name and epoch optional), "" (the first base system)
        /// or "NoSetFavValSel" (nothing selected: each point's system is looked up by its coordinates).
        /// </summary>
        public static void FillKeyAndValues(string ARENRAVEL)
        {
            string S = (ARENRAVEL ?? "").Trim();
            FavoritesKeys.Clear();
            FavoritesValues.Clear();
            FavoritesValueSelected = "";

            string First = "";
            foreach (CoordSys CS in CoordSysBasic.GetBaseCoordSys())
            {
                CoordSys Res = AddFavorite(CS);
                if (First == "")
                    First = Res.Datum;
            }

            if (S == NoSetFavValSel)
                return;
            if (S != "" && File.Exists(S))
            {
                foreach (CoordSys CS in CoordSysRENRAVEL.GetCoordSys(S))
                {
                    CoordSys Res = AddFavorite(CS);
                    if (FavoritesValueSelected == "")
                        FavoritesValueSelected = Res.Datum;
                }
            }
            else if (S != "")
            {
                string[] Parts = S.Split('^');
                string Name = Parts.Length > 1 ? Parts[1].Trim() : "";
                CoordSys CS = GetOrAddCoordSys(Parts[0], Name);
                if (CS != null)
                {
                    if (!FavoritesKeys.Contains(CS.Datum))
                    {
                        FavoritesKeys.Add(CS.Datum);
                        FavoritesValues.Add(Name != "" ? Name : (CS.Name != "" ? CS.Name : CS.Datum));
                    }
                    FavoritesValueSelected = CS.Datum;
                }
            }
            if (FavoritesValueSelected == "")
                FavoritesValueSelected = First;
        }

        public static string[] GetFavoritesKeys()
        {
            return FavoritesKeys.ToArray();
        }

        public static string[] GetFavoritesValues()
        {
            return FavoritesValues.ToArray();
        }

        public static void Free()
        {
            foreach (CoordSys CS in Items)
                CS.Free();
            Items.Clear();
            Failed.Clear();
            FavoritesKeys.Clear();
            FavoritesValues.Clear();
            FavoritesValueSelected = "";
        }
    }
}
