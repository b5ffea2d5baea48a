/*
 * Test method numbers of antibiotic results, as stored in Type_ImportAntibioticFields.DrugTestMethod
 * (0 disk diffusion, 1 MIC, 2 E-test; the same order as the method letters D, M and E of complete
 * drug codes).
 */
namespace TorroTec
{
    /// <summary>
    /// Antibiotic test methods, by their stored number.
    /// </summary>
    public enum CT_TEST_METHOD
    {
        /// <summary>Disk diffusion: the result is a zone diameter.</summary>
        CT_DISK_DIFFUSION = 0
    }
}
