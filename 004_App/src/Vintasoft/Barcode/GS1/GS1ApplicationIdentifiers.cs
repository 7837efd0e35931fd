/*
 * Holds a fixed table of GS1 application identifiers and answers lookups against it by code
 * string. The static constructor builds every entry once and stores them in an array in insertion
 * order. It then indexes the same objects in a dictionary keyed by each entry's
 * ApplicationIdentifier, so the array and the dictionary share their elements.
 * FindApplicationIdentifier and IndexOfApplicationIdentifier look a code up through that
 * dictionary, and the second maps the hit back to its array position. ParseApplicationIdentifier
 * reads the start of barcode data and tries 2-, 3- and then 4-character prefixes, accepting a
 * match only if the data is long enough for a fixed-length entry. IsValidApplicationIdentifier
 * reduces that result to a yes or no.
 */
using System;
using System.Collections.Generic;

using App.Strings;

namespace Vintasoft.Barcode.GS1
{
    /// <summary>
    /// Represents a collection of GS1 application identifiers and provides the methods for searching
    /// a GS1 application identifier.
    /// </summary>
    public class GS1ApplicationIdentifiers
    {
        #region Constructor

        /// <summary>
        /// Prevents a default instance of the <see cref="GS1ApplicationIdentifiers"/> class from being created.
        /// </summary>
        private GS1ApplicationIdentifiers()
        {
            
        }

        #endregion



        #region Fields

        /// <summary>
        /// The table in construction order. Its indices are what IndexOfApplicationIdentifier
        /// returns, and the ApplicationIdentifiers property hands this array out directly.
        /// </summary>
        static GS1ApplicationIdentifier[] applicationIdentifiers;
        /// <summary>
        /// Maps an identifier string to the same object stored in applicationIdentifiers. It is
        /// filled from that array, so both fields hold the same instances and have to be built
        /// together, array first.
        /// </summary>
        static Dictionary<string, GS1ApplicationIdentifier> applicationIdentifierDictionary;

        #endregion



        #region Constructor (static)

        /// <summary>
        /// Initializes the <see cref="GS1ApplicationIdentifiers"/> class.
        /// </summary>
        static GS1ApplicationIdentifiers()
        {
            // Builds the table once, before the first use of any static member, as the runtime
            // does for every static constructor. The list order becomes the public order, so
            // moving a row changes the index IndexOfApplicationIdentifier reports for it and its
            // place in the ApplicationIdentifiers array.
            List<GS1ApplicationIdentifier> identifiers = new List<GS1ApplicationIdentifier>();
            // Each row passes four strings from BlobTextReader to the GS1ApplicationIdentifier
            // constructor. Many rows reuse the same reader call for an argument, most often the
            // third, so those entries get equal values for that field. The ApplicationIdentifier
            // each row ends up with must still differ from every other row, because the dictionary
            // built below rejects a repeated key.
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText308(), BlobTextReader.ReadText352(), BlobTextReader.ReadText353(), BlobTextReader.ReadText354()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText301(), BlobTextReader.ReadText355(), BlobTextReader.ReadText356(), BlobTextReader.ReadText357()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText358(), BlobTextReader.ReadText359(), BlobTextReader.ReadText356(), BlobTextReader.ReadText360()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText361(), BlobTextReader.ReadText362(), BlobTextReader.ReadText363(), BlobTextReader.ReadText364()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText348(), BlobTextReader.ReadText365(), BlobTextReader.ReadText366(), BlobTextReader.ReadText367()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText368(), BlobTextReader.ReadText369(), BlobTextReader.ReadText366(), BlobTextReader.ReadText370()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText349(), BlobTextReader.ReadText371(), BlobTextReader.ReadText366(), BlobTextReader.ReadText372()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText350(), BlobTextReader.ReadText373(), BlobTextReader.ReadText366(), BlobTextReader.ReadText374()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText351(), BlobTextReader.ReadText375(), BlobTextReader.ReadText366(), BlobTextReader.ReadText376()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText377(), BlobTextReader.ReadText378(), BlobTextReader.ReadText379(), BlobTextReader.ReadText380()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText381(), BlobTextReader.ReadText382(), BlobTextReader.ReadText363(), BlobTextReader.ReadText383()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText384(), BlobTextReader.ReadText385(), BlobTextReader.ReadText386(), BlobTextReader.ReadText387()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText388(), BlobTextReader.ReadText389(), BlobTextReader.ReadText390(), BlobTextReader.ReadText391()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText392(), BlobTextReader.ReadText393(), BlobTextReader.ReadText390(), BlobTextReader.ReadText394()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText395(), BlobTextReader.ReadText396(), BlobTextReader.ReadText397(), BlobTextReader.ReadText398()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText399(), BlobTextReader.ReadText400(), BlobTextReader.ReadText390(), BlobTextReader.ReadText401()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText402(), BlobTextReader.ReadText403(), BlobTextReader.ReadText390(), BlobTextReader.ReadText404()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText405(), BlobTextReader.ReadText406(), BlobTextReader.ReadText407(), BlobTextReader.ReadText408()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText409(), BlobTextReader.ReadText410(), BlobTextReader.ReadText411(), BlobTextReader.ReadText412()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText413(), BlobTextReader.ReadText414(), BlobTextReader.ReadText415(), BlobTextReader.ReadText416()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText346(), BlobTextReader.ReadText417(), BlobTextReader.ReadText418(), BlobTextReader.ReadText419()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText420(), BlobTextReader.ReadText421(), BlobTextReader.ReadText418(), BlobTextReader.TextAt8166Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt11904Len6(), BlobTextReader.TextAt7588Len148(), BlobTextReader.ReadText418(), BlobTextReader.TextAt5740Len18()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt5522Len6(), BlobTextReader.TextAt5342Len164(), BlobTextReader.ReadText418(), BlobTextReader.TextAt4686Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt2968Len6(), BlobTextReader.TextAt15022Len98(), BlobTextReader.ReadText418(), BlobTextReader.TextAt1674Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt1536Len6(), BlobTextReader.TextAt1390Len96(), BlobTextReader.ReadText418(), BlobTextReader.TextAt48Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt23746Len6(), BlobTextReader.TextAt24380Len108(), BlobTextReader.ReadText418(), BlobTextReader.TextAt18260Len32()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText347(), BlobTextReader.TextAt22628Len96(), BlobTextReader.ReadText418(), BlobTextReader.TextAt21530Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt21170Len6(), BlobTextReader.TextAt15928Len126(), BlobTextReader.ReadText418(), BlobTextReader.TextAt9164Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt19084Len6(), BlobTextReader.TextAt18836Len122(), BlobTextReader.ReadText418(), BlobTextReader.TextAt11140Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt17260Len6(), BlobTextReader.TextAt17094Len124(), BlobTextReader.ReadText418(), BlobTextReader.TextAt9108Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt14972Len6(), BlobTextReader.TextAt14692Len148(), BlobTextReader.ReadText418(), BlobTextReader.TextAt10786Len18()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt13154Len6(), BlobTextReader.TextAt12952Len144(), BlobTextReader.ReadText418(), BlobTextReader.TextAt10756Len18()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt10014Len6(), BlobTextReader.TextAt9778Len144(), BlobTextReader.ReadText418(), BlobTextReader.TextAt7976Len18()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8024Len6(), BlobTextReader.TextAt7812Len164(), BlobTextReader.ReadText418(), BlobTextReader.TextAt360Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt24042Len6(), BlobTextReader.TextAt5164Len160(), BlobTextReader.ReadText418(), BlobTextReader.TextAt1170Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt2958Len6(), BlobTextReader.TextAt19398Len162(), BlobTextReader.ReadText418(), BlobTextReader.TextAt976Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt440Len6(), BlobTextReader.TextAt380Len52(), BlobTextReader.ReadText418(), BlobTextReader.TextAt24560Len34()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt24130Len6(), BlobTextReader.TextAt9198Len66(), BlobTextReader.ReadText418(), BlobTextReader.TextAt23406Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt23078Len6(), BlobTextReader.TextAt7588Len88(), BlobTextReader.ReadText418(), BlobTextReader.TextAt21586Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt21350Len6(), BlobTextReader.TextAt5342Len104(), BlobTextReader.ReadText418(), BlobTextReader.TextAt19576Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt19218Len6(), BlobTextReader.TextAt15022Len38(), BlobTextReader.ReadText418(), BlobTextReader.TextAt18742Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt6214Len6(), BlobTextReader.TextAt18166Len46(), BlobTextReader.ReadText418(), BlobTextReader.TextAt7008Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt5102Len6(), BlobTextReader.TextAt17358Len58(), BlobTextReader.ReadText418(), BlobTextReader.TextAt16210Len34()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt15704Len6(), BlobTextReader.TextAt6858Len52(), BlobTextReader.ReadText418(), BlobTextReader.TextAt10962Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt6542Len6(), BlobTextReader.TextAt21400Len46(), BlobTextReader.ReadText418(), BlobTextReader.TextAt14298Len34()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt13760Len6(), BlobTextReader.TextAt13658Len66(), BlobTextReader.ReadText418(), BlobTextReader.TextAt9164Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt12100Len6(), BlobTextReader.TextAt12012Len62(), BlobTextReader.ReadText418(), BlobTextReader.TextAt11140Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt10924Len6(), BlobTextReader.TextAt17094Len64(), BlobTextReader.ReadText418(), BlobTextReader.TextAt9108Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8888Len6(), BlobTextReader.TextAt8766Len88(), BlobTextReader.ReadText418(), BlobTextReader.TextAt10786Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt7354Len6(), BlobTextReader.TextAt7150Len84(), BlobTextReader.ReadText418(), BlobTextReader.TextAt21832Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt6002Len6(), BlobTextReader.TextAt5780Len84(), BlobTextReader.ReadText418(), BlobTextReader.TextAt7976Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt18344Len6(), BlobTextReader.TextAt7422Len104(), BlobTextReader.ReadText418(), BlobTextReader.TextAt17960Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt2384Len6(), BlobTextReader.TextAt2266Len100(), BlobTextReader.ReadText418(), BlobTextReader.TextAt1170Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt13202Len6(), BlobTextReader.TextAt682Len102(), BlobTextReader.ReadText418(), BlobTextReader.TextAt24230Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt24022Len6(), BlobTextReader.TextAt23794Len98(), BlobTextReader.ReadText418(), BlobTextReader.TextAt18314Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt22316Len6(), BlobTextReader.TextAt22140Len94(), BlobTextReader.ReadText418(), BlobTextReader.TextAt17610Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt20856Len6(), BlobTextReader.TextAt20692Len96(), BlobTextReader.ReadText418(), BlobTextReader.TextAt16244Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt6216Len6(), BlobTextReader.TextAt4632Len38(), BlobTextReader.ReadText418(), BlobTextReader.TextAt18314Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8920Len6(), BlobTextReader.TextAt5050Len34(), BlobTextReader.ReadText418(), BlobTextReader.TextAt17610Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8678Len6(), BlobTextReader.TextAt17058Len36(), BlobTextReader.ReadText418(), BlobTextReader.TextAt16244Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt5876Len6(), BlobTextReader.TextAt15748Len106(), BlobTextReader.ReadText418(), BlobTextReader.TextAt2658Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt14372Len6(), BlobTextReader.TextAt14134Len120(), BlobTextReader.ReadText418(), BlobTextReader.TextAt12446Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt1878Len6(), BlobTextReader.TextAt11800Len96(), BlobTextReader.ReadText418(), BlobTextReader.TextAt10710Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt9760Len6(), BlobTextReader.TextAt9586Len108(), BlobTextReader.ReadText418(), BlobTextReader.TextAt13766Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8186Len6(), BlobTextReader.TextAt23696Len46(), BlobTextReader.ReadText418(), BlobTextReader.TextAt7038Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt6774Len6(), BlobTextReader.TextAt6686Len58(), BlobTextReader.ReadText418(), BlobTextReader.TextAt2116Len30()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt5714Len6(), BlobTextReader.TextAt5532Len108(), BlobTextReader.ReadText418(), BlobTextReader.TextAt4254Len24()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt3994Len6(), BlobTextReader.TextAt3816Len104(), BlobTextReader.ReadText418(), BlobTextReader.TextAt2224Len24()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt1960Len6(), BlobTextReader.TextAt2390Len106(), BlobTextReader.ReadText418(), BlobTextReader.TextAt630Len24()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt334Len6(), BlobTextReader.TextAt178Len58(), BlobTextReader.ReadText418(), BlobTextReader.TextAt24330Len34()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt24032Len6(), BlobTextReader.TextAt23892Len54(), BlobTextReader.ReadText418(), BlobTextReader.TextAt23272Len34()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt22622Len6(), BlobTextReader.TextAt7068Len56(), BlobTextReader.ReadText418(), BlobTextReader.TextAt21798Len34()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt15706Len4(), BlobTextReader.TextAt21360Len40(), BlobTextReader.ReadText415(), BlobTextReader.TextAt12310Len10()));
            // This row and the next share their fourth reader call, as do the two rows after them.
            // Entries may share any field except the one that becomes the dictionary key.
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt20850Len6(), BlobTextReader.TextAt20610Len82(), BlobTextReader.TextAt19234Len16(), BlobTextReader.TextAt19128Len12()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt15274Len6(), BlobTextReader.TextAt18958Len96(), BlobTextReader.TextAt156Len22(), BlobTextReader.TextAt19128Len12()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText344(), BlobTextReader.TextAt18468Len154(), BlobTextReader.TextAt19234Len16(), BlobTextReader.TextAt15280Len10()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.ReadText345(), BlobTextReader.TextAt20296Len156(), BlobTextReader.TextAt156Len22(), BlobTextReader.TextAt15280Len10()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt13488Len6(), BlobTextReader.TextAt13304Len64(), BlobTextReader.ReadText390(), BlobTextReader.TextAt12074Len24()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt11786Len6(), BlobTextReader.TextAt11676Len102(), BlobTextReader.ReadText390(), BlobTextReader.TextAt9922Len8()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt9754Len6(), BlobTextReader.TextAt9498Len88(), BlobTextReader.TextAt8570Len14(), BlobTextReader.TextAt8468Len8()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8392Len6(), BlobTextReader.TextAt8218Len24(), BlobTextReader.ReadText390(), BlobTextReader.TextAt8034Len10()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt7806Len6(), BlobTextReader.TextAt6330Len86(), BlobTextReader.TextAt6434Len14(), BlobTextReader.TextAt19166Len22()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt6030Len6(), BlobTextReader.TextAt5916Len86(), BlobTextReader.TextAt6434Len14(), BlobTextReader.TextAt4882Len14()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt4732Len6(), BlobTextReader.TextAt3146Len74(), BlobTextReader.TextAt6434Len14(), BlobTextReader.TextAt3754Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt3548Len6(), BlobTextReader.TextAt3026Len116(), BlobTextReader.TextAt6434Len14(), BlobTextReader.TextAt1650Len24()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt1486Len6(), BlobTextReader.TextAt1234Len124(), BlobTextReader.TextAt6434Len14(), BlobTextReader.TextAt14042Len12()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt20290Len6(), BlobTextReader.TextAt24136Len90(), BlobTextReader.TextAt6434Len14(), BlobTextReader.TextAt23260Len12()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt23204Len6(), BlobTextReader.TextAt22948Len130(), BlobTextReader.ReadText411(), BlobTextReader.TextAt21230Len24()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt21028Len6(), BlobTextReader.TextAt20916Len108(), BlobTextReader.TextAt18052Len20(), BlobTextReader.TextAt21230Len24()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt19090Len6(), BlobTextReader.TextAt13216Len66(), BlobTextReader.TextAt16550Len10(), BlobTextReader.TextAt2254Len12()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt17882Len6(), BlobTextReader.TextAt17756Len58(), BlobTextReader.TextAt16550Len22(), BlobTextReader.TextAt16378Len52()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt15686Len6(), BlobTextReader.TextAt15616Len42(), BlobTextReader.TextAt16550Len10(), BlobTextReader.TextAt15120Len36()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt17640Len6(), BlobTextReader.TextAt6494Len44(), BlobTextReader.TextAt16550Len10(), BlobTextReader.TextAt14092Len42()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt13644Len6(), BlobTextReader.TextAt13546Len70(), BlobTextReader.TextAt16550Len10(), BlobTextReader.TextAt12394Len44()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt11778Len8(), BlobTextReader.TextAt11604Len46(), BlobTextReader.TextAt10982Len12(), BlobTextReader.TextAt1358Len6()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt10778Len8(), BlobTextReader.TextAt10620Len90(), BlobTextReader.TextAt8868Len16(), BlobTextReader.TextAt8662Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8540Len8(), BlobTextReader.TextAt8476Len48(), BlobTextReader.TextAt4064Len12(), BlobTextReader.TextAt7784Len22()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt7142Len8(), BlobTextReader.TextAt6972Len28(), BlobTextReader.TextAt6756Len14(), BlobTextReader.TextAt6548Len28()));
            // This row and the nine after it pass the same second and third reader calls and
            // differ only in the first and fourth, so they yield entries that agree in those two
            // fields.
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt6262Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt4706Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt17996Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt4228Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt23498Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt23216Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt23358Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt9450Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt2846Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt9082Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8528Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt2016Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt1874Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt1750Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt22378Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt1364Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt1010Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt8584Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt432Len8(), BlobTextReader.TextAt22776Len100(), BlobTextReader.TextAt5018Len22(), BlobTextReader.TextAt308Len26()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt24Len8(), BlobTextReader.TextAt24598Len128(), BlobTextReader.TextAt9486Len12(), BlobTextReader.TextAt23184Len20()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt13208Len8(), BlobTextReader.TextAt22544Len72(), BlobTextReader.TextAt21564Len16(), BlobTextReader.TextAt21486Len12()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt9034Len8(), BlobTextReader.TextAt23096Len82(), BlobTextReader.TextAt19786Len26(), BlobTextReader.TextAt23168Len8()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt19322Len8(), BlobTextReader.TextAt21938Len82(), BlobTextReader.TextAt8868Len16(), BlobTextReader.TextAt11002Len8()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt18158Len8(), BlobTextReader.TextAt8984Len50(), BlobTextReader.ReadText418(), BlobTextReader.TextAt15858Len28()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt17234Len8(), BlobTextReader.TextAt13388Len96(), BlobTextReader.TextAt15518Len24(), BlobTextReader.TextAt15186Len10()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt15014Len8(), BlobTextReader.TextAt20210Len80(), BlobTextReader.TextAt8868Len16(), BlobTextReader.TextAt11792Len8()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt14054Len8(), BlobTextReader.TextAt13794Len54(), BlobTextReader.TextAt13182Len20(), BlobTextReader.TextAt13096Len18()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt24364Len8(), BlobTextReader.TextAt12182Len74(), BlobTextReader.TextAt23452Len14(), BlobTextReader.TextAt10994Len8()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt10936Len8(), BlobTextReader.TextAt10846Len58(), BlobTextReader.TextAt9380Len16(), BlobTextReader.TextAt9070Len12()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8912Len8(), BlobTextReader.TextAt9324Len56(), BlobTextReader.ReadText418(), BlobTextReader.ReadText327()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt8446Len8(), BlobTextReader.TextAt9324Len56(), BlobTextReader.TextAt8262Len22(), BlobTextReader.ReadText327()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt13650Len8(), BlobTextReader.TextAt9324Len56(), BlobTextReader.TextAt8008Len16(), BlobTextReader.ReadText327()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt7556Len8(), BlobTextReader.TextAt7252Len102(), BlobTextReader.TextAt8868Len16(), BlobTextReader.ReadText327()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt784Len4(), BlobTextReader.TextAt6092Len104(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            // From here to the end of the list, the rows pass identical second, third and fourth
            // arguments and differ only in the first.
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt5084Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt4586Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt332Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt4746Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt21860Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt6226Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt3142Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt13206Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));
            identifiers.Add(new GS1ApplicationIdentifier(BlobTextReader.TextAt2964Len4(), BlobTextReader.TextAt22322Len56(), BlobTextReader.TextAt574Len16(), BlobTextReader.TextAt4670Len16()));

            // Copies the list into a fixed-size array. The list is not kept, and no code in this
            // class adds entries to the table after this point.
            applicationIdentifiers = identifiers.ToArray();


            // initialize the dictionary of application identifiers
            applicationIdentifierDictionary = new Dictionary<string, GS1ApplicationIdentifier>();

            // Dictionary.Add throws ArgumentException if two entries have the same
            // ApplicationIdentifier and ArgumentNullException if one is null. Thrown inside a
            // static constructor, either failure surfaces as a TypeInitializationException on
            // every later access to the class. Keys are compared as exact strings with the default
            // comparer, so a code with a leading space would be a different key.
            for (int i = 0; i < applicationIdentifiers.Length; i++)
                applicationIdentifierDictionary.Add(applicationIdentifiers[i].ApplicationIdentifier, applicationIdentifiers[i]);
        }

        #endregion



        #region PROPERTIES

        /// <summary>
        /// Gets the supported application identifiers.
        /// </summary>
        /// <value>The supported application identifiers.</value>
        public static GS1ApplicationIdentifier[] ApplicationIdentifiers
        {
            get
            {
                // Returns the stored array itself on every call, not a copy. A caller that writes
                // into it changes what later callers see and what IndexOfApplicationIdentifier
                // searches, while the dictionary keeps pointing at the entries placed there by the
                // static constructor.
                return applicationIdentifiers;
            }
        }

        #endregion


        #region METHODS

        /// <summary>
        /// Returns the dictionary of application identifiers.
        /// </summary>
        /// <returns>
        /// The dictionary of application identifiers.
        /// </returns>
        internal static Dictionary<string, GS1ApplicationIdentifier> GetApplicationIdentifierMap()
        {
            // Hands out the live dictionary, not a copy. Code that adds or removes keys through it
            // changes the results of FindApplicationIdentifier, IndexOfApplicationIdentifier and
            // ParseApplicationIdentifier, which all read it through this method.
            return applicationIdentifierDictionary;
        }

        /// <summary>
        /// Finds the GS1 application identifier (AI).
        /// </summary>
        /// <param name="aiNumber">The AI number.</param>
        /// <returns>
        /// GS1 application identifier (AI).
        /// </returns>
        public static GS1ApplicationIdentifier FindApplicationIdentifier(string aiNumber)
        {
            // Returns null instead of throwing for an unknown code, while a null aiNumber makes
            // ContainsKey throw ArgumentNullException. The match is exact, so a code followed by
            // its data is not found. ParseApplicationIdentifier handles that case by cutting short
            // prefixes off the data before calling here.
            if (GetApplicationIdentifierMap().ContainsKey(aiNumber))
                return GetApplicationIdentifierMap()[aiNumber];
            else
                return null;
        }

        /// <summary>
        /// Returns the index of specified GS1 application identifier.
        /// </summary>
        /// <param name="aiNumber">The AI number.</param>
        /// <returns>
        /// The index of specified GS1 application identifier.
        /// </returns>
        public static int IndexOfApplicationIdentifier(string aiNumber)
        {
            // Finds the entry through the dictionary, then scans the array with Array.IndexOf,
            // which returns the first position whose element equals it. Because the dictionary
            // holds the array's own objects, this is the row where the entry was added; for
            // example, the code of the first row added gives 0. An unknown code gives -1, and a
            // null aiNumber throws in ContainsKey.
            if (GetApplicationIdentifierMap().ContainsKey(aiNumber))
                return Array.IndexOf<GS1ApplicationIdentifier>(ApplicationIdentifiers, GetApplicationIdentifierMap()[aiNumber]);
            else
                return -1;
        }

        /// <summary>
        /// Finds the GS1 application identifier (AI) in the barcode data.
        /// </summary>
        /// <param name="data">The barcode data.</param>
        /// <returns>
        /// GS1 application identifier (AI) if this element presents in the barcode data; otherwise, <b>null</b>.
        /// </returns>
        internal static GS1ApplicationIdentifier ParseApplicationIdentifier(string data)
        {
            // Null data throws NullReferenceException here. Data shorter than two characters
            // cannot hold even the shortest prefix tried, so the answer is null without any
            // lookup.
            if (data.Length < 2)
                return null;

            // Tries the shortest prefix first and keeps the first hit. When both a 2-character
            // code and a longer code starting with it are in the table, the 2-character one always
            // wins, and the longer one is never reached from this method.
            string ai = data.Substring(0, 2);
            GS1ApplicationIdentifier result = null;

            // An exact dictionary match, so the first two characters must equal a key character
            // for character. For data "0112345", only "01" is looked up at this step.
            result = FindApplicationIdentifier(ai);

            // The 3-character prefix is tried only when the 2-character lookup missed and a third
            // character exists. With data of exactly two characters, the method stops after one
            // lookup.
            if (result == null && data.Length > 2)
            {
                ai = data.Substring(0, 3);
                result = FindApplicationIdentifier(ai);
            }
            // The same step for four characters, reached only when both shorter prefixes missed
            // and the data has at least four characters. No prefix longer than four characters is
            // ever tried.
            if (result == null && data.Length > 3)
            {
                ai = data.Substring(0, 4);
                result = FindApplicationIdentifier(ai);
            }
            // A variable-length entry is accepted on its code alone, even when nothing follows it.
            // A fixed-length entry needs the whole data to be at least TotalLength characters: if
            // a found entry had a TotalLength of 16, data of 18 characters returns it and data of
            // 10 returns null. A too-short fixed-length match returns null without trying a longer
            // prefix, and only the length is checked, not what the following characters are.
            if (result == null)
                return null; // an identifier of 2-4 digits was not found
            else
            if (result.IsVariableLength)
                return result; // return the variable length identifier
            else
            if (data.Length >= result.TotalLength)
                return result; // return the fixed length identifier              
            else
                return null; // the identifier doesn't follow the correct format
        }

        /// <summary>
        /// Indicates whether a barcode data contains GS1 application identifier (AI).
        /// </summary>
        /// <param name="data">The barcode data.</param>
        /// <returns>
        /// <b>true</b> if a barcode data contains GS1 application identifier (AI); otherwise, <b>false</b>.
        /// </returns>
        internal static bool IsValidApplicationIdentifier(string data)
        {
            // Applies the same rules as ParseApplicationIdentifier and discards the entry. Short
            // data, an unknown 2-4 character prefix and a too-short fixed-length match all give
            // false, while null data throws rather than returning false.
            return (ParseApplicationIdentifier(data) != null);
        }

        #endregion

    }
}
