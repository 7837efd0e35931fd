using System;
using System.Runtime.InteropServices;

namespace Interop.eDocPort
{
    // The coclass interfaces of the type library: each carries the IID of its default interface and
    // names the class that `new` creates. They add no members of their own.

    [ComImport, Guid("7B927134-5F29-41A8-9FAD-8CE3217E57CA"), CoClass(typeof(ActionPageClass))]
    public interface ActionPage : IActionPage { }

    [ComImport, Guid("6180D822-8FB0-4D69-BDD0-BE5696DF37DD"), CoClass(typeof(AddonItemClass))]
    public interface AddonItem : IAddonItem { }

    [ComImport, Guid("E607B0CA-8C0B-4793-A83F-4F087723B774"), CoClass(typeof(AddonsManagerClass))]
    public interface AddonsManager : IAddonsManager { }

    [ComImport, Guid("10D1EF0E-4829-41D5-8E29-26F0027A21D5"), CoClass(typeof(BmpPageClass))]
    public interface BmpPage : IBmpPage { }

    [ComImport, Guid("24C0CA75-D14E-41E0-82E3-521CF6BF0CCD"), CoClass(typeof(ChainsManagerClass))]
    public interface ChainsManager : IChainsManager { }

    [ComImport, Guid("624B29DF-FD5B-40F5-A0B9-BDC0D0B6EE47"), CoClass(typeof(DestinationPageClass))]
    public interface DestinationPage : IDestinationPage { }

    [ComImport, Guid("BBEDBB37-C7C6-4D4E-9660-837CDAE549C5"), CoClass(typeof(DocumentPageClass))]
    public interface DocumentPage : IDocumentPage { }

    [ComImport, Guid("47D0BBB1-1928-4DCF-9113-117DA6C8B127"), CoClass(typeof(EpsPageClass))]
    public interface EpsPage : IEpsPage { }

    [ComImport, Guid("D1E5E74C-7913-4161-966A-39F14528226E"), CoClass(typeof(LayoutPageClass))]
    public interface LayoutPage : ILayoutPage { }

    [ComImport, Guid("49EEFDFE-96CB-4CDF-B77E-C152EBB16B8B"), CoClass(typeof(PclPageClass))]
    public interface PclPage : IPclPage { }

    [ComImport, Guid("49E9B5EC-CE57-4369-96A7-9094536A00B6"), CoClass(typeof(PcxPageClass))]
    public interface PcxPage : IPcxPage { }

    [ComImport, Guid("10AF9331-7FAB-48FE-92EB-F62155ADD587"), CoClass(typeof(PdfPageClass))]
    public interface PdfPage : IPdfPage { }

    // The IIDs of IPluginsPage and IPngPage are not in these files, so these two stay without
    // ComImport, Guid and CoClass (PluginsPageClass, PngPageClass).
    public interface PluginsPage : IPluginsPage { }

    public interface PngPage : IPngPage { }
}
