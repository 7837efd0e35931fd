/*
 * Numbers shading pattern types; Undefined is 0, and FunctionBased through TensorProductPatchMesh
 * take 1 to 7 in order.
 */
namespace Vintasoft.Imaging.Pdf.Tree.ShadingPatterns
{
    /// <summary>
    /// Specifies available types of shading pattern.
    /// </summary>
    public enum ShadingPatternType : int
    {
        Undefined = 0,
        FunctionBased = 1,
        Axial = 2,
        Radial = 3,
        FreeFormGouraudShadedTriangleMesh = 4,
        LatticeFormGouraudShadedTriangleMesh = 5,
        CoonsPatchMesh = 6,
        TensorProductPatchMesh = 7,
    }
}
