using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace DalveNex
{
    /// <summary>
    /// Holds a single static loader; it keeps no state between calls.
    /// </summary>
    public class Fh_massa
    {
        /// <summary>
        /// Returns the same list object it was given, with one Vrz_massa added per Voorziening
        /// found, so the caller's list is also changed. aant_stof sets the first dimension of every
        /// array and must be at least the number of stof_srt elements under any Voorziening.
        /// doc.Load failures are not caught here and reach the caller.
        /// </summary>
        public static List<Vrz_massa> Fh_vrz_massa(string fnm, List<Vrz_massa> ini_vz_massa_variant,int aant_stof, bool lezen, bool succes)
        {
            string decimaal = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            succes = false;
            // Fixed second dimension of all per-source arrays; at most this many bron elements per
            // substance fit.
            int max_aant_bron = 10;
            // str and tmp are reused by every decimal field of every record; each use overwrites
            // them before reading.
            string str = "";
            string tmp = ""; 
             
            // With lezen false no file is opened and nothing is added.
            if (lezen)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With no resolver, external resources named in the document such as a DTD or
                // external entities are not fetched while loading.
                doc.XmlResolver = null;
                doc.Load(fnm);
                System.Xml.XmlElement root = doc.DocumentElement;
                // The leading // matches Voorziening elements that are children of a Voorzieningen
                // element at any depth, not only under the root.
                System.Xml.XmlNodeList nodesa = root.SelectNodes("//Voorzieningen/Voorziening");
                foreach (System.Xml.XmlNode node in nodesa)
                {
                    // A new object per node; every array is allocated before any field is read, so
                    // an object added with Stof_aant 0 still has arrays, left at null for strings
                    // and 0 for numbers.
                    Vrz_massa var_ph = new Vrz_massa();
                    var_ph.Stof_srt = new string[aant_stof];
                    var_ph.Stof_dim = new string[aant_stof];
                    var_ph.Stof_proces = new int[aant_stof];
                    var_ph.Stof_proces_mean = new double[aant_stof];
                    var_ph.Stof_proces_c0 = new double[aant_stof];
                    var_ph.Stof_proces_max = new int[aant_stof];
                    var_ph.Stof_t_sz = new int[aant_stof];
                    var_ph.Stof_t_mnd = new int[aant_stof];
                    var_ph.Stof_t_wk = new int[aant_stof];
                    var_ph.Stof_t_dag = new int[aant_stof];
                    var_ph.Stof_bron_aant = new int[aant_stof];
                    var_ph.Stof_in_opp = new double[aant_stof];
                    var_ph.Stof_in_v_opp = new double[aant_stof];
                    var_ph.Stof_brg_opp = new double[aant_stof];
                    var_ph.Stof_brg_v_opp = new double[aant_stof];
                    var_ph.Stof_in = new double[aant_stof];
                    var_ph.Stof_in_v = new double[aant_stof];
                    var_ph.Stof_brg = new double[aant_stof];
                    var_ph.Stof_brg_conc = new double[aant_stof];
                    var_ph.Stof_brg_v = new double[aant_stof];
                    var_ph.Stof_omz = new double[aant_stof];
                    var_ph.Stof_omz_v = new double[aant_stof];
                    var_ph.Stof_uit = new double[aant_stof];
                    var_ph.Stof_uit_v = new double[aant_stof];
                    // Two-dimensional: first index is the substance, second the source, so
                    // aant_stof 4 gives 4 by 10, 40 cells per array.
                    var_ph.Stof_bron_omschrijving = new string[aant_stof, max_aant_bron];
                    var_ph.Stof_bron_proces = new int[aant_stof, max_aant_bron];
                    var_ph.Stof_bron_mean = new double[aant_stof, max_aant_bron];
                    var_ph.Stof_bron_min = new int[aant_stof, max_aant_bron];
                    var_ph.Stof_bron_max = new int[aant_stof, max_aant_bron];
                    var_ph.Stof_bron_t_sz = new int[aant_stof, max_aant_bron];
                    var_ph.Stof_bron_t_mnd = new int[aant_stof, max_aant_bron];
                    var_ph.Stof_bron_t_wk = new int[aant_stof, max_aant_bron];
                    var_ph.Stof_bron_t_dag = new int[aant_stof, max_aant_bron];
                    // A missing child makes SelectSingleNode return null, so .InnerText throws and
                    // the catch stores the default; the same pattern repeats for every field
                    // below.
                    try
                    {
                        var_ph.Omschrijving = Convert.ToString(node.SelectSingleNode("omschrijving").InnerText);
                        
                    }
                    catch
                    {
                        var_ph.Omschrijving = "";
                    }
                    try
                    {
                        var_ph.Type = Convert.ToString(node.SelectSingleNode("type").InnerText);
                       
                    }
                    catch
                    {
                        var_ph.Type = "";
                    }
                    // Text that is empty or not a whole number, such as "2.5", makes
                    // Convert.ToInt32 throw, giving 0.
                    try
                    {
                        var_ph.Stof_aant = Convert.ToInt32(node.SelectSingleNode("stof_aant").InnerText);

                    }
                    catch
                    {
                        var_ph.Stof_aant = 0;
                    }
                    // Stof_aant only decides whether substances are read at all; the loop below
                    // runs over every stof_srt child, not over Stof_aant of them.
                    if (var_ph.Stof_aant > 0)
                    {
                        int i = 0;
                        // Only direct stof_srt children of this Voorziening; i counts them in
                        // document order and becomes the substance index.
                        System.Xml.XmlNodeList nds = node.SelectNodes("stof_srt");
                        foreach (System.Xml.XmlNode nd in nds)
                        {
                            try
                            {
                                var_ph.Stof_srt[i] = Convert.ToString(nd.SelectSingleNode("stof").InnerText);
                                
                            }
                            catch
                            {
                                // "nnb" is the placeholder used here for a missing substance name
                                // or unit.
                                var_ph.Stof_srt[i] = "nnb";
                            }
                            try
                            {
                                var_ph.Stof_dim[i] = Convert.ToString(nd.SelectSingleNode("eenheid").InnerText);
                              
                            }
                            catch
                            {
                                var_ph.Stof_dim[i] = "nnb";
                            }
                            // Integer fields default to -1 when missing or unparsable, so -1 marks
                            // "not given" apart from a real 0.
                            try
                            {
                                var_ph.Stof_proces[i] = Convert.ToInt32(nd.SelectSingleNode("proces").InnerText);

                            }
                            catch
                            {
                                var_ph.Stof_proces[i] = -1;
                            }
                            // The raw text and separator go to Stat_init.Verv_puntkomma, and its
                            // out value tmp is what gets parsed; any exception from either step
                            // leaves -1.
                            try
                            {
                                str = nd.SelectSingleNode("prc_mean").InnerText;
                                Stat_init.Verv_puntkomma(str,out tmp, decimaal); 
                                var_ph.Stof_proces_mean[i] = Convert.ToDouble(tmp);
                            }
                            catch
                            {
                                var_ph.Stof_proces_mean[i] = -1;
                            }
                            try
                            {
                                str = nd.SelectSingleNode("prc_c0").InnerText;
                                Stat_init.Verv_puntkomma(str, out tmp, decimaal);
                                var_ph.Stof_proces_c0[i] = Convert.ToDouble(tmp);
                            }
                            catch
                            {
                                var_ph.Stof_proces_c0[i] = -1;
                            }
                            try
                            {
                                var_ph.Stof_proces_max[i] = Convert.ToInt32(nd.SelectSingleNode("prc_max").InnerText);
                              
                            }
                            catch
                            {
                                var_ph.Stof_proces_max[i] = -1;
                            }
                            // The four time fields per substance default to 0, unlike the
                            // per-source time fields further down, which default to -1.
                            try
                            {
                                var_ph.Stof_t_sz[i] = Convert.ToInt32(nd.SelectSingleNode("t_sz").InnerText);
                               
                            }
                            catch
                            {
                                var_ph.Stof_t_sz[i] = 0;
                            }
                            try
                            {
                                var_ph.Stof_t_mnd[i] = Convert.ToInt32(nd.SelectSingleNode("t_mnd").InnerText);
                                
                            }
                            catch
                            {
                                var_ph.Stof_t_mnd[i] = 0;
                            }
                            try
                            {
                                var_ph.Stof_t_wk[i] = Convert.ToInt32(nd.SelectSingleNode("t_wk").InnerText);
                               
                            }
                            catch
                            {
                                var_ph.Stof_t_wk[i] = 0;
                            }
                            try
                            {
                                var_ph.Stof_t_dag[i] = Convert.ToInt32(nd.SelectSingleNode("t_dag").InnerText);
                               
                            }
                            catch
                            {
                                var_ph.Stof_t_dag[i] = 0;
                            }
                            // The source count only gates the loop below; the number of bron
                            // children actually read can differ from it.
                            try
                            {
                                var_ph.Stof_bron_aant[i] = Convert.ToInt32(nd.SelectSingleNode("bron_aant").InnerText);
                               
                            }
                            catch
                            {
                                var_ph.Stof_bron_aant[i] = 0;
                            }
                            
                            // With a count of 0 or an unparsable count, the per-source cells for
                            // this substance keep their allocated defaults.
                            if (var_ph.Stof_bron_aant[i] > 0)
                            {
                                int j = 0;
                                // j indexes the second dimension, so at most max_aant_bron (10)
                                // bron children per substance fit.
                                System.Xml.XmlNodeList nda = nd.SelectNodes("bron");
                                foreach (System.Xml.XmlNode nn in nda)
                                {
                                    try
                                    {
                                        var_ph.Stof_bron_omschrijving[i,j] = Convert.ToString(nn.SelectSingleNode("omschrijving").InnerText);
                                      
                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_omschrijving[i,j] = "";
                                    }
                                    try
                                    {
                                        // The source process comes from the child named code, not
                                        // proces as at substance level.
                                        var_ph.Stof_bron_proces[i,j] = Convert.ToInt32(nn.SelectSingleNode("code").InnerText);

                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_proces[i,j] = -1;
                                    }
                                    try
                                    {
                                        str = nn.SelectSingleNode("mean").InnerText;
                                        Stat_init.Verv_puntkomma(str, out tmp, decimaal);
                                        var_ph.Stof_bron_mean[i,j] = Convert.ToDouble(tmp);
                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_mean[i,j] = -1;
                                    }
                                    try
                                    {
                                        // A missing or unparsable min becomes 1, while max and the
                                        // other source fields fall back to -1.
                                        var_ph.Stof_bron_min[i,j] = Convert.ToInt32(nn.SelectSingleNode("min").InnerText);
                                       
                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_min[i, j] = 1;
                                    }
                                    try
                                    {
                                        var_ph.Stof_bron_max[i,j] = Convert.ToInt32(nn.SelectSingleNode("max").InnerText);
                                       
                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_max[i,j] = -1;
                                    }
                                    try
                                    {
                                        var_ph.Stof_bron_t_sz[i,j] = Convert.ToInt32(nn.SelectSingleNode("t_sz").InnerText);

                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_t_sz[i, j] = -1;
                                    }
                                    try
                                    {
                                        var_ph.Stof_bron_t_mnd[i,j] = Convert.ToInt32(nn.SelectSingleNode("t_mnd").InnerText);

                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_t_mnd[i, j] = -1;
                                    }
                                    try
                                    {
                                        var_ph.Stof_bron_t_wk[i,j] = Convert.ToInt32(nn.SelectSingleNode("t_wk").InnerText);
                                      
                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_t_wk[i, j] = -1;
                                    }
                                    try
                                    {
                                        var_ph.Stof_bron_t_dag[i,j] = Convert.ToInt32(nn.SelectSingleNode("t_dag").InnerText);
                                       
                                    }
                                    catch
                                    {
                                        var_ph.Stof_bron_t_dag[i, j] = -1;
                                    }
                                    // Advances to the next source slot; j starts again at 0 for
                                    // each substance.
                                    j++;
                                }
               
                             }
                            
                            // Incremented for every stof_srt node whether or not its fields
                            // parsed, so slot positions follow document order.
                            i++;
                         }
                     }
                    // Added even when every field fell back to its default, so the list grows by
                    // exactly the number of matched Voorziening nodes.
                    ini_vz_massa_variant.Add(var_ph);
                   
                }// node voorz   
            }// if lezen
            // Set on both the lezen and non-lezen paths once the method gets this far.
            succes = true;
          
            // The caller's list, now holding earlier entries followed by those read in this call.
            return ini_vz_massa_variant;
        }
    }
}
