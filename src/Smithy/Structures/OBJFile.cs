/*
 * Groups two integer fields, Id and Vertices, into one plain value.
 */
namespace Smithy
{
    /// <summary>
    /// Being a struct, assignment copies both fields, and an unset instance holds zeros.
    /// </summary>
    struct OBJFile
    {
        public int Id;
        public int Vertices;
    }
}
