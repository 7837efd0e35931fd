/*
 * Builds the per-scan view of a frame. For each component selector in the scan, it adds the object
 * returned by Clone() on the frame component with that id, assigns its DC and AC Huffman tables,
 * and, if it has none, a QuantTable. Once every selected component has been added, it calls
 * components.brv(frame). isFullScan is computed first, from the scan and frame headers.
 */
namespace ColorConversion
{
    using System.Runtime.CompilerServices;

    internal partial class ScanDescriptor
    {
        private JpegCodecState codecState = new JpegCodecState();
        private ScanSegment scan;
        private ComponentList components;
        private ScanDecoder[] decoders;
        private FrameHeader frame;
        private bool isFullScan;
        private int scanIndex;
        private CoefficientStore coefficients;

        internal ScanDescriptor(ScanSegment scan, FrameHeader frame, int scanIndex, JpegCodecState codecState)
        {
            this.scan = scan;
            this.frame = frame;
            this.scanIndex = scanIndex;
            // When buz().cfl() is true, only the component counts are compared; otherwise the scan
            // must also start at spectral index 0 and have buo() equal to 0x3f (63).
            if (frame.buz().cfl())
            {
                this.isFullScan = scan.bul() == frame.buz().coi();
            }
            else
            {
                this.isFullScan = ((scan.bul() == frame.buz().coi()) && (scan.SpectralStart == 0)) && (scan.buo() == 0x3f);
            }
            this.components = new ComponentList();
            this.codecState = codecState;
            for (byte i = 0; i < scan.bul(); i++)
            {
                ScanComponentSelector spec = scan.bum()[i];
                int componentId = spec.GetCode();
                // Tables are set on the object returned by Clone(), which is the object the list
                // holds.
                JpegComponentInfo component = (JpegComponentInfo) this.frame.buz().brv(componentId).Clone();
                this.components.Add(component);
                // Without a codec state no tables are assigned, though the component is still
                // added to the list.
                if (codecState == null)
                {
                    continue;
                }
                // Selector values 0–3 choose the DC table through GetHorizontalFactor() and the AC
                // table through GetVerticalFactor(); other values leave that table unset.
                switch (spec.GetHorizontalFactor())
                {
                    case 0:
                        component.DcTable(this.brh().fbg().GetDcTable0());
                        break;

                    case 1:
                        component.DcTable(this.brh().fbg().GetDcTable1());
                        break;

                    case 2:
                        component.DcTable(this.brh().fbg().GetDcTable2());
                        break;

                    case 3:
                        component.DcTable(this.brh().fbg().GetDcTable3());
                        break;
                }
                switch (spec.GetVerticalFactor())
                {
                    case 0:
                        component.AcTable(this.brh().fbg().GetAcTable0());
                        break;

                    case 1:
                        component.AcTable(this.brh().fbg().GetAcTable1());
                        break;

                    case 2:
                        component.AcTable(this.brh().fbg().GetAcTable2());
                        break;

                    case 3:
                        component.AcTable(this.brh().fbg().GetAcTable3());
                        break;
                }
                // A component that already has a QuantTable keeps it.
                if (component.QuantTable() != null)
                {
                    continue;
                }
                // Every frame spec with the same id is applied in order, so with duplicates the
                // last one whose cpb() is 0–3 wins.
                foreach (ComponentSpec frameSpec in this.frame.buz().cof())
                {
                    if (frameSpec.cov() != componentId)
                    {
                        continue;
                    }
                    switch (frameSpec.cpb())
                    {
                        case 0:
                            component.QuantTable(this.brh().fbg().cao());
                            break;

                        case 1:
                            component.QuantTable(this.brh().fbg().cap());
                            break;

                        case 2:
                            component.QuantTable(this.brh().fbg().caq());
                            break;

                        case 3:
                            component.QuantTable(this.brh().fbg().car());
                            break;
                    }
                }
            }
            this.components.brv(frame);
        }

        [SpecialName]
        internal int GetScanIndex() => 
            this.scanIndex;
    }
}
