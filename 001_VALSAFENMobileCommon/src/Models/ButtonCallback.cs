/*
 * Value-type record of one button report with address, id, hit count and battery. Because it is a
 * struct, each copy is independent.
 */
namespace VALSAFEN.Mobile.Common.Models
{
    public struct ButtonCallback
    {
        public ButtonCallback(string address, int id, int hitCount, int battery)
        {
            Address = address;
            Id = id;
            HitCount = hitCount;
            Battery = battery;
        }

        public string Address { get; set; }
        public int Id { get; set; }
        public int HitCount { get; set; }
        public int Battery { get; set; }
    }
}
