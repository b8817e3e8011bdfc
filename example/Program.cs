namespace TeKScopedll4_8.Example
{
    using Ivi.Visa;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Uses TekScopeClass as a caller would, against the stand-in oscilloscope of stubs/Ivi.Visa.
    /// </summary>
    class Program
    {
        static void Main()
        {
            StandInScope scope = StandInScope.Attach("USB0::0x0699::0x0522::C000001::INSTR", "MAKER,MODEL,C000001,FV:1.0");
            scope.Measurements["MEAS1"] = new List<double> { 1.2, 1.4, 1.9 };
            scope.Measurements["MEAS2"] = new List<double> { -0.8, 0.3, 1.1 };
            scope.FailingWaveforms = 1;

            ITekScope tek = new TekScopeClass(new List<string> { "USB0::0x0699::0x0522::NONE::INSTR", "USB0::0x0699::0x0522::C000001::INSTR" });
            tek.InitializeScope();
            Console.WriteLine($"Connected: {tek._IsConnected}");

            tek.ChannelID = "1";
            tek.ChannelState = "ON";
            tek.ChannelCoupling = "DC";
            tek.SelectChannel();
            tek.SetChannelCoupling();
            tek.TriggerType = "EDGE";
            tek.EdgeType = "RISe";
            tek.TriggerThreshold = "0.5";
            tek.SetupTrigger();
            tek.AcqusitionMode = "RUNSTop";
            tek.SetAcquisitionMode();
            tek.MaskSourceID = "CH1";
            tek.HorizontalMaskTolerence = "05";
            tek.VerticalMaskTolerence = "05";
            tek.SetMaskChannel();
            tek.SetMaskToleranceHorizontal();
            tek.SetMaskVerToleranceVertical();
            tek.SetNumberofWaveformToTest();
            tek.SetMaskPassThreshold();
            tek.MaskState = "ON";
            tek.TurnOnOffMask();

            tek.MeasurementID = "MEAS1";
            tek.MeasurementType = "MEAN";
            tek.GetMeasurement();
            // Write is used rather than WriteLine because each reply read back keeps its trailing
            // newline.
            Console.Write($"MEAS1 mean: {tek.Result}");
            tek.MeasurementID = "MEAS2";
            tek.MeasurementType = "PK2PK";
            tek.GetMeasurement();
            Console.Write($"MEAS2 peak to peak: {tek.Result}");
            tek.GetMaskTestStatus();
            Console.Write($"Mask test: {tek.Result}");

            Console.WriteLine("Commands sent:");
            scope.Received.ForEach(Console.WriteLine);
        }
    }
}
