/*
 * Declares the settable fields of a history event: time, info byte, state, dose, dose rate, dose
 * time and code.
 */
namespace BrabeRen
{        
    public interface IHistoryItemEvent
    {
        System.DateTime Time { get; set; }
        byte Info { get; set; }
        ushort State { get; set; }
        double DoseRate { get; set; }
        double Dose { get; set; }
        uint DoseTime { get; set; }
        HistoryEventCode Code { get; set; }
    }
}
