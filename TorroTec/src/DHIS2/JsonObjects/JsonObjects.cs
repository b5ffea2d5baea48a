/*
 * Declares the namespace TorroTec.DHIS2.JsonObjects, which DHIS2/Library.cs imports. The JSON
 * metadata objects themselves stand in TorroTec.DHIS2 (DHIS2_Extensions.cs and the files beside
 * it), where MetaData sees them, so no type is needed here.
 */
namespace TorroTec.DHIS2.JsonObjects
{
}
