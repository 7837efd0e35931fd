/*
 * Builds, once per application domain, a fixed set of rule objects that decide whether XMP
 * metadata nodes conform. Simple value rules check text, integer, real, date, non-empty and other
 * values. Struct rules list which named fields a struct node may contain, each field paired with a
 * rule for its value. The static constructor creates the rules in a set order, and later rules
 * take earlier ones as field rules through the getter methods, so calling a getter before its
 * field is assigned yields null. Callers read the finished, shared rule instances through the
 * internal getters.
 */
namespace App.Text
{
    using Vintasoft.Imaging.Metadata;

    /// <summary>
    /// Provides checks for compliance of selected nodes of XMP tree to
    /// XMP Specification.
    /// </summary>
    internal static partial class XmpRules
    {
        #region Fields

        /// <summary>
        /// Root schema definition, built with a plain XmpNodeRule and two StringTable names as its
        /// base arguments; it is the first object the static constructor creates.
        /// </summary>
        static XmpRootSchema rootSchema;

        static XmpValueRule plainTextRule;

        /// <summary>
        /// Fails a node when its text cannot be read or is null or empty, so an empty string is
        /// rejected even though it reads successfully.
        /// </summary>
        static XmpNonEmptyRule nonEmptyTextRule;

        static XmpValueRule namedValueRule;

        static XmpSchemaRegistry schemaRegistry;

        static XmpValueRule uriValueRule;

        /// <summary>
        /// Accepts text that Int32.TryParse converts, so "42" and "-7" pass, while "4.0" and
        /// "2147483648" (one past Int32.MaxValue) fail.
        /// </summary>
        static XmpIntegerRule integerRule;

        /// <summary>
        /// Accepts a node only when TryParseDate succeeds on it; the parsed DateTime itself is
        /// discarded.
        /// </summary>
        static XmpDateRule dateRule;

        static XmpSchemaDefinition definedSchema;

        /// <summary>
        /// Parses with NumberStyles.Float under the invariant culture, so "1.5" and "1e3" pass and
        /// "1,5" fails whatever the machine culture is.
        /// </summary>
        static XmpRealRule realRule;

        static XmpNamespaceSet namespaceSet;

        static XmpStructRule documentSchema;

        static XmpStructRule authorSchema;

        static XmpStructRule extendedSchema;

        static XmpStructRule jobSchema;

        /// <summary>
        /// Shared value rule that the version schema uses as a field rule; it is read through
        /// GetPrimaryValueRule.
        /// </summary>
        static XmpValueRule primaryValueRule;

        /// <summary>
        /// Shared value rule that the resource and event schemas use as field rules; it is read
        /// through GetSecondaryValueRule.
        /// </summary>
        static XmpValueRule secondaryValueRule;

        static XmpSchemaDefinition additionalSchema;

        static XmpStructRule resourceSchema;

        static XmpStructRule eventSchema;

        static XmpStructRule versionSchema;

        static XmpStructRule historySchema;

        /// <summary>
        /// Despite its name, this rule accepts only text that TryParseLanguageTag can parse.
        /// </summary>
        static XmpTimecodeRule timecodeRule;

        static XmpPacketRule packetRule;

        static XmpStructRule layerSchema;

        static XmpStructRule detailStruct;

        static XmpStructRule summaryStruct;

        static XmpStructRule regionSchema;

        static XmpStructRule colorantSchema;

        static XmpStructRule swatchStruct;

        static XmpStructRule shapeSchema;

        static XmpStructRule fontStruct;

        static XmpStructRule typeStruct;

        static XmpStructRule modeStruct;

        static XmpStructRule kindStruct;

        static XmpStructRule pageStruct;

        #endregion

        #region Methods

        /// <summary>
        /// Returns the primary value check object.
        /// </summary>
        internal static XmpValueRule GetPrimaryValueRule()
        {
            // Returns the single shared instance. The version schema calls this during static
            // construction, so the call only works because primaryValueRule is assigned earlier.
            return primaryValueRule;
        }

        /// <summary>
        /// Returns the secondary value check object.
        /// </summary>
        internal static XmpValueRule GetSecondaryValueRule()
        {
            // Returns the shared instance that the resource and event schemas embed; it is null if
            // called before its assignment in the static constructor.
            return secondaryValueRule;
        }

        /// <summary>
        /// Returns the resource schema check object.
        /// </summary>
        internal static XmpStructRule GetResourceSchema()
        {
            return resourceSchema;
        }

        /// <summary>
        /// Returns the event schema check object.
        /// </summary>
        internal static XmpStructRule GetEventSchema()
        {
            return eventSchema;
        }

        /// <summary>
        /// Returns the layer schema check object.
        /// </summary>
        internal static XmpStructRule GetLayerSchema()
        {
            return layerSchema;
        }

        /// <summary>
        /// Returns the region schema check object.
        /// </summary>
        internal static XmpStructRule GetRegionSchema()
        {
            return regionSchema;
        }

        /// <summary>
        /// Returns the colorant schema check object.
        /// </summary>
        internal static XmpStructRule GetColorantSchema()
        {
            // The swatch, shape and font structs embed this instance, so colorantSchema must be
            // built before them.
            return colorantSchema;
        }

        /// <summary>
        /// Returns the shape schema check object.
        /// </summary>
        internal static XmpStructRule GetShapeSchema()
        {
            return shapeSchema;
        }

        #endregion

        #region .ctor

        /// <summary>
        /// Static constructor, initializes compliance check methods for
        /// selected nodes of XMP tree.
        /// </summary>
        static XmpRules()
        {
            // Runs once, before the first use of any XmpRules member. If any step throws, the type
            // stays unusable and every later access raises TypeInitializationException.
            rootSchema = new XmpRootSchema();
            plainTextRule = new XmpValueRule(StringTable.qxn());
            nonEmptyTextRule = new XmpNonEmptyRule();
            namedValueRule = new XmpValueRule(StringTable.DecodeText287());
            schemaRegistry = new XmpSchemaRegistry();
            uriValueRule = new XmpValueRule(StringTable.uht());
            integerRule = new XmpIntegerRule();
            dateRule = new XmpDateRule();
            // Pairs a StringTable name with the result of GetTextRule to form a schema definition.
            definedSchema = XmpSchemaDefinition.Create(StringTable.uhu(), GetTextRule());
            realRule = new XmpRealRule();
            namespaceSet = new XmpNamespaceSet();

            // CreateSchema takes three StringTable names and the field rules.
            // XmpStructRule.CheckCompliance rejects a struct node that is not an XmpStructNode, or
            // that has a field that is not a property or whose name matches none of these thirteen
            // entries. XmpChoiceRule.CheckCompliance rejects text that is missing from a supplied
            // allowed-value set.
            documentSchema = XmpSchemaFactory.CreateSchema(StringTable.uhv(),
                StringTable.uhw(),
                StringTable.uhx(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.uhy(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uhz(), XmpChoiceRule.Create(GetTextRule(),
                        new string[] { StringTable.ReadSegment_40496_8(), StringTable.ReadSegment_17586_6(), StringTable.uia() })),
                    XmpChildRule.Create(StringTable.DecodeText293(), XmpChoiceRule.Create(GetTextRule(),
                        new string[] { StringTable.uib(), StringTable.uic() })),
                    XmpChildRule.Create(StringTable.uie(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uif(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uig(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uih(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uii(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uij(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uik(), GetTextRule()),
                    XmpChildRule.Create(StringTable.а(), GetTextRule()),
                    XmpChildRule.Create(StringTable.Ч(), GetTextRule()),
                    XmpChildRule.Create(StringTable.Ц(), GetTextRule())
                });

            // Three field rules; only the last field goes through a choice rule, and that rule has
            // no explicit value list.
            authorSchema = XmpSchemaFactory.CreateSchema(StringTable.uil(),
                StringTable.uim(),
                StringTable.uin(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ќ(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ь(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uio(), XmpChoiceRule.Create(GetTextRule()))
                });

            // Eight fields, three of which use GetNamespaceRule. The last wraps that rule in
            // XmpNamedBagRule, which accepts only a container node whose children are all property
            // nodes and whose container type equals a fixed StringTable name.
            extendedSchema = XmpSchemaFactory.CreateSchema(StringTable.DecodeText0283(),
                StringTable.uip(),
                StringTable.zpa(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.uiq(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uir(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uis(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uit(), XmpChoiceRule.Create(GetTextRule())),
                    XmpChildRule.Create(StringTable.uiu(), GetNamespaceRule()),
                    XmpChildRule.Create(StringTable.uiv(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uiw(), GetNamespaceRule()),
                    XmpChildRule.Create(StringTable.uix(), XmpNamedBagRule.Wrap(GetNamespaceRule()))
                });

            // The choice rule for the third field has a single allowed value, so any other text
            // fails.
            jobSchema = XmpSchemaFactory.CreateSchema(StringTable.uiy(),
                StringTable.uiz(),
                StringTable.uja(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ujb(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ujc(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ubj(), XmpChoiceRule.Create(GetTextRule(),
                        new string[] { StringTable.ujd() })),
                    XmpChildRule.Create(StringTable.uje(), GetTextRule())
                });

            // These two must be assigned before the resource, event and version schemas below,
            // which read them through getters. Moving them lower would pass null into
            // XmpChildRule.Create.
            primaryValueRule = new XmpValueRule(StringTable.ujf());
            secondaryValueRule = new XmpValueRule(StringTable.ujg());
            additionalSchema = XmpSchemaDefinition.Create(StringTable.ucl(), GetTextRule());

            // Five fields; the fourth uses the shared secondary value rule assigned just above.
            resourceSchema = XmpSchemaFactory.CreateSchema(StringTable.ujh(),
                StringTable.uji(),
                StringTable.ujj(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ujk(), XmpChoiceRule.Create(GetTextRule())),
                    XmpChildRule.Create(StringTable.ujl(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ujm(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ujn(), GetSecondaryValueRule()),
                    XmpChildRule.Create(StringTable.ujo(), GetTextRule())
                });

            // Nine fields. The first field name also appears in the resource schema, but here it
            // gets its own entry, and the date field uses GetDateRule.
            eventSchema = XmpSchemaFactory.CreateSchema(StringTable.ujp(),
                StringTable.ujq(),
                StringTable.ujr(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ujl(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ujs(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ujt(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uju(), GetDateRule()),
                    XmpChildRule.Create(StringTable.ujv(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ujw(), GetSecondaryValueRule()),
                    XmpChildRule.Create(StringTable.ujx(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ujy(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ujz(), GetTextRule())
                });

            // Five fields: one uses the primary value rule, which must already be assigned, and
            // another uses GetResourceRule.
            versionSchema = XmpSchemaFactory.CreateSchema(StringTable.DecodeText0344(),
                StringTable.uka(),
                StringTable.ukb(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ukc(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ukd(), GetPrimaryValueRule()),
                    XmpChildRule.Create(StringTable.uke(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ukf(), GetResourceRule()),
                    XmpChildRule.Create(StringTable.ukg(), GetTextRule())
                });

            // Three fields, the last of which is checked as a date.
            historySchema = XmpSchemaFactory.CreateSchema(StringTable.ukh(),
                StringTable.uki(),
                StringTable.ukj(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.DecodeText346(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ukk(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ukl(), GetDateRule())
                });

            // Created after the schemas above; none of them reads these two rules.
            timecodeRule = new XmpTimecodeRule();
            packetRule = new XmpPacketRule();

            // Built with the XmpStructRule constructor directly, whose params array feeds each
            // entry to AddChild in order. The two choice lists share three values, and the second
            // list adds one more.
            layerSchema = new XmpStructRule(StringTable.ufl(),
                XmpChildRule.Create(StringTable.ukn(), GetTextRule()),
                XmpChildRule.Create(StringTable.uko(), XmpChoiceRule.Create(GetTextRule(),
                    new string[] { StringTable.ReadSegment_136_2(), StringTable.DecodeText2133(), StringTable.DecodeText2143() })),
                XmpChildRule.Create(StringTable.ukp(), XmpChoiceRule.Create(GetTextRule(),
                    new string[] { StringTable.ReadSegment_136_2(), StringTable.DecodeText0363(), StringTable.DecodeText2133(), StringTable.DecodeText2143() })),
                XmpChildRule.Create(StringTable.ukq(), GetTextRule()),
                XmpChildRule.Create(StringTable.ukr(), GetTextRule()));

            // Four fields: two plain text fields and two text bags wrapped with
            // XmpNamedBagRule.Wrap.
            detailStruct = new XmpStructRule(StringTable.uks(),
                XmpChildRule.Create(StringTable.ukt(), GetTextRule()),
                XmpChildRule.Create(StringTable.uku(), GetTextRule()),
                XmpChildRule.Create(StringTable.DecodeText0294(), XmpNamedBagRule.Wrap(GetTextRule())),
                XmpChildRule.Create(StringTable.ukv(), XmpNamedBagRule.Wrap(GetTextRule())));

            // Shares the first two field names with the detail struct, but allows only one bag
            // field.
            summaryStruct = new XmpStructRule(StringTable.ufy(),
                XmpChildRule.Create(StringTable.ukt(), GetTextRule()),
                XmpChildRule.Create(StringTable.uku(), GetTextRule()),
                XmpChildRule.Create(StringTable.ukv(), XmpNamedBagRule.Wrap(GetTextRule())));

            // Same layout as the summary struct, but its bag field has a different name.
            regionSchema = new XmpStructRule(StringTable.ukw(),
                XmpChildRule.Create(StringTable.ukt(), GetTextRule()),
                XmpChildRule.Create(StringTable.uku(), GetTextRule()),
                XmpChildRule.Create(StringTable.ukx(), XmpNamedBagRule.Wrap(GetTextRule())));

            // Built through CreateStruct. It must come before the swatch, shape and font structs,
            // because they embed it through GetColorantSchema.
            colorantSchema = CreateStruct(StringTable.uky(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ΐ(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ukz(), GetTextRule())
                });

            // The third field nests the colorant struct, so a swatch field is checked against that
            // struct's own rules.
            swatchStruct = CreateStruct(StringTable.ula(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ulb(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ulc(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uld(), GetColorantSchema())
                });

            // Two fields reuse the colorant struct, and the last field limits text to a five-value
            // list.
            shapeSchema = CreateStruct(StringTable.ule(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ulf(), GetColorantSchema()),
                    XmpChildRule.Create(StringTable.ulg(), GetColorantSchema()),
                    XmpChildRule.Create(StringTable.ulh(), GetTextRule()),
                    XmpChildRule.Create(StringTable.DecodeText346(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uli(), GetTextRule()),
                    XmpChildRule.Create(StringTable.DecodeText295(), GetTextRule()),
                    XmpChildRule.Create(StringTable.DecodeText293(), XmpChoiceRule.Create(GetTextRule(),
                        new string[]
                        {
                            StringTable.ulj(),
                            StringTable.ulk(),
                            StringTable.ull(),
                            StringTable.ulm(),
                            StringTable.uln()
                        }))
                });

            // Reuses the same two colorant field names as the shape struct.
            fontStruct = CreateStruct(StringTable.ulo(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ulp(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ulq(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ulf(), GetColorantSchema()),
                    XmpChildRule.Create(StringTable.ulg(), GetColorantSchema()),
                    XmpChildRule.Create(StringTable.ulr(), GetTextRule()),
                    XmpChildRule.Create(StringTable.uls(), GetTextRule())
                });

            // The first field limits text to four listed values; the second accepts any text the
            // text rule accepts.
            typeStruct = CreateStruct(StringTable.ult(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.DecodeText293(), XmpChoiceRule.Create(GetTextRule(),
                        new string[]
                        {
                            StringTable.ulu(),
                            StringTable.ulv(),
                            StringTable.ulw(),
                            StringTable.ulx()
                        })),
                    XmpChildRule.Create(StringTable.ulp(), GetTextRule())
                });

            // A single field with a three-value list. The page struct repeats the same three
            // values in a separate array, so changing one list leaves the other as it was.
            modeStruct = CreateStruct(StringTable.uly(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ulz(), XmpChoiceRule.Create(GetTextRule(),
                        new string[] { StringTable.uma(), StringTable.DecodeText144(), StringTable.umb() }))
                });

            // The second field accepts exactly ten listed values; text outside that set fails the
            // choice rule.
            kindStruct = CreateStruct(StringTable.umc(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.umd(), GetTextRule()),
                    XmpChildRule.Create(StringTable.ume(), XmpChoiceRule.Create(GetTextRule(),
                        new string[]
                        {
                            StringTable.umf(),
                            StringTable.umg(),
                            StringTable.umh(),
                            StringTable.umi(),
                            StringTable.umj(),
                            StringTable.umk(),
                            StringTable.uml(),
                            StringTable.umm(),
                            StringTable.umn(),
                            StringTable.umo()
                        }))
                });

            // Repeats the mode struct's choice field and adds two text fields; it is the last rule
            // built, so nothing here depends on it.
            pageStruct = CreateStruct(StringTable.ump(),
                new XmpChildRule[]
                {
                    XmpChildRule.Create(StringTable.ulz(), XmpChoiceRule.Create(GetTextRule(),
                        new string[] { StringTable.uma(), StringTable.DecodeText144(), StringTable.umb() })),
                    XmpChildRule.Create(StringTable.umq(), GetTextRule()),
                    XmpChildRule.Create(StringTable.umr(), GetTextRule())
                });
        }
        #endregion
    }
}
