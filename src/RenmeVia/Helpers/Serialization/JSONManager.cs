/*
 * Sets LitJson up once for the game's data: floats are written as doubles and read back from the
 * doubles and integers that JSON holds.
 */
using LitJson;

namespace RenmeVia.Helpers.Serialization
{
    public static class JSONManager
    {
        private static bool initialized;

        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            JsonMapper.RegisterExporter<float>((value, writer) => writer.Write((double)value));
            JsonMapper.RegisterImporter<double, float>(input => (float)input);
            JsonMapper.RegisterImporter<int, float>(input => input);
        }
    }
}
