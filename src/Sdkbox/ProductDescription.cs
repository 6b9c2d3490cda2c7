/*
 * Serializable product entry holding a name, an id and a consumable flag.
 */
namespace Sdkbox
{
    [System.Serializable]
    public struct ProductDescription
    {
        public string name;
        public string id;
        public bool consumable;
    }
}
