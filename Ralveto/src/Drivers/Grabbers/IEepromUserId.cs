/*
 * Reads, writes and generates user ID strings, each chosen by an integer id.
 */
namespace Ralveto.Drivers.Grabbers
{
    public interface IEepromUserId
    {
        string GetUserId(int id);
        void SetUserId(string data, int id);
        string GenerateUserId(int id);
    }
}
