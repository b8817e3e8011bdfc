namespace TeKScopedll4_8.Tests
{
    using Ivi.Visa;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Xunit;

    /// <summary>
    /// One test a job: each attaches a stand-in oscilloscope under its own resource name, drives
    /// it through TekScopeClass and checks the lines it received and the replies read.
    /// </summary>
    public class TekScopeClassTests
    {
        /// <summary>
        /// The identity has four comma-separated fields; the three-field identity in
        /// ConnectSkipsMissingNonUsbAndBadIdentity is turned away.
        /// </summary>
        const string Identity = "MAKER,MODEL,SN0001,FW1.0";

        static ITekScope Connect(out StandInScope scope, [CallerMemberName] string name = "")
        {
            string resource = $"USB0::0x0699::{name}::INSTR";
            scope = StandInScope.Attach(resource, Identity);
            ITekScope tek = new TekScopeClass(new List<string> { resource });
            tek.InitializeScope();
            scope.Received.Clear();
            return tek;
        }

        [Fact]
        public void ConnectKeepsFirstUsbInstrumentAndClearsStatus()
        {
            StandInScope first = StandInScope.Attach("USB0::1::First::INSTR", Identity);
            StandInScope second = StandInScope.Attach("USB0::1::Second::INSTR", Identity);
            ITekScope tek = new TekScopeClass(new List<string> { "USB0::1::First::INSTR", "USB0::1::Second::INSTR" });
            tek.InitializeScope();
            Assert.True(tek._IsConnected);
            // The first name answers with a valid identity, so it is queried and then cleared, and
            // the second is never written to.
            Assert.Equal(new[] { "*IDN?", "*CLS" }, first.Received);
            Assert.Empty(second.Received);
        }

        [Fact]
        public void ConnectSkipsMissingNonUsbAndBadIdentity()
        {
            StandInScope tcp = StandInScope.Attach("TCPIP0::localhost::inst0::INSTR", Identity);
            StandInScope threeFields = StandInScope.Attach("USB0::2::Three::INSTR", "MAKER,MODEL,SN0002");
            StandInScope good = StandInScope.Attach("USB0::2::Good::INSTR", Identity);
            // The first name has nothing attached. The second is not USB and gets no line at all.
            // The third answers *IDN? with three fields and gets no *CLS.
            var names = new List<string> { "USB0::2::Nothing::INSTR", "TCPIP0::localhost::inst0::INSTR", "USB0::2::Three::INSTR" };
            ITekScope tek = new TekScopeClass(names);
            tek.InitializeScope();
            Assert.False(tek._IsConnected);
            Assert.Empty(tcp.Received);
            Assert.Equal(new[] { "*IDN?" }, threeFields.Received);

            // The name is appended to the same list the class was built with, and the next
            // InitializeScope reaches it.
            names.Add("USB0::2::Good::INSTR");
            tek.InitializeScope();
            Assert.True(tek._IsConnected);
            Assert.Equal(new[] { "*IDN?", "*CLS" }, good.Received);
        }

        [Fact]
        public void Setup()
        {
            StandInScope scope;
            ITekScope tek = Connect(out scope);
            tek.SetupFileName = "C:/Setups/eye test.set";
            tek.RecallSetup();
            tek.PerformAutoSet();
            tek.SyncOscope();
            tek.ClearQuery();
            // The file name is sent in quotes with a trailing space, and the four calls produce
            // these five lines.
            Assert.Equal(new[] { "RECALL:SETUP \"C:/Setups/eye test.set\" ", "*OPC?", "FPANEL:PRESS AUTOset", "*OPC?", "*CLS" }, scope.Received);
        }

        [Fact]
        public void Channel()
        {
            StandInScope scope;
            ITekScope tek = Connect(out scope);
            tek.ChannelID = "2";
            tek.ChannelState = "ON";
            tek.ChannelAttenuation = "10";
            tek.ChannelCoupling = "DC";
            tek.VerticalOffset = "0.5";
            tek.ChannelPos = "-1";
            tek.SelectChannel();
            tek.SetChannelAttenuation();
            tek.SetChannelCoupling();
            tek.SetChannelOffsetVertical();
            tek.SetChannelPosition();
            // ChannelID "2" becomes the CH2 in every header.
            Assert.Equal(new[] { "SELect:CH2 ON", "CH2:PROBEFUNC:EXTATTEN 10", "CH2:COUPLING DC", "CH2:OFFSET 0.5", "CH2:POSition -1" }, scope.Received);
        }

        [Fact]
        public void Horizontal()
        {
            StandInScope scope;
            ITekScope tek = Connect(out scope);
            tek.HorizontalScale = "1e-6";
            tek.HorizontalPose = "20";
            tek.DelayOnOff = "OFF";
            tek.SetHorizontalScale();
            tek.SetChannelPositionHorizontal();
            tek.SetChannelDelay();
            Assert.Equal(new[] { "HORizontal:MODE:SCAle 1e-6", "HORIZONTAL:POSITION 20", "HORizontal:DELay:MODe OFF" }, scope.Received);
        }

        [Fact]
        public void Trigger()
        {
            StandInScope scope;
            ITekScope tek = Connect(out scope);
            tek.TriggerMode = "NORMal";
            tek.TriggerType = "EDGE";
            tek.ChannelCoupling = "AC";
            tek.EdgeType = "RISe";
            tek.ChannelID = "3";
            tek.TriggerThreshold = "1.2";
            tek.SetTriggerMode();
            tek.SetupTrigger();
            tek.SetTriggerToMidLevel();
            // ChannelCoupling, which is also used for channel setup, supplies the edge coupling,
            // and ChannelID "3" names both the trigger source and the level header.
            Assert.Equal(new[]
            {
                "TRIGger:A:MODe NORMal", "TRIGGER:A:TYPE EDGE", "TRIGGER:A:EDGE:COUPLING AC", "TRIGGER:A:EDGE:SLOPE RISe",
                "TRIGGER:A:EDGE:SOURCE CH3", "TRIGGER:A:LEVEL:CH3 1.2", "TRIGGER FORCE", "TRIGger:A SETLevel", "TRIGger FORCe"
            }, scope.Received);
        }

        [Fact]
        public void Acquisition()
        {
            StandInScope scope;
            ITekScope tek = Connect(out scope);
            tek.AcqusitionMode = "SEQuence";
            tek.SetAcquisitionMode();
            // One call sends two lines: the stop-after mode, then ACQUIRE:STATE 1.
            Assert.Equal(new[] { "ACQuire:STOPAfter SEQuence", "ACQUIRE:STATE 1" }, scope.Received);
        }

        [Fact]
        public void DisplayAndFrontPanel()
        {
            StandInScope scope;
            ITekScope tek = Connect(out scope);
            tek.DisplayLayout = "STACKED";
            tek.SetScreenLockMode = "ALL";
            tek.SetDisplayLayout();
            tek.LockUnLockFrontPanelAndTouchScreen();
            // SetScreenLockMode is a property holding the lock argument; the method below sends
            // it.
            Assert.Equal(new[] { "DISplay:WAVEView1:VIEWStyle STACKED", "LOCk ALL" }, scope.Received);
        }

        [Fact]
        public void MeasurementsGiveEachTheirStatistic()
        {
            StandInScope scope;
            ITekScope tek = Connect(out scope);
            scope.Measurements["MEAS1"] = new List<double> { 1, 2, 4.5 };
            scope.Measurements["MEAS2"] = new List<double> { -1, 3, 0.5 };
            tek.MeasurementID = "MEAS1";
            tek.MeasurementType = "MEAN";
            // Worked numbers: MEAS1 averages (1 + 2 + 4.5) / 3 = 2.5, and MEAS2 spans 3 - (-1) =
            // 4. Each reply keeps its trailing newline.
            tek.GetMeasurement();
            Assert.Equal("2.5\n", tek.Result);
            tek.MeasurementID = "MEAS2";
            tek.MeasurementType = "PK2PK";
            tek.GetMeasurement();
            Assert.Equal("4\n", tek.Result);
            Assert.Equal(new[] { "MEASU:MEAS1:RESULTS:CURRENTACQ:MEAN?", "MEASU:MEAS2:RESULTS:CURRENTACQ:PK2PK?" }, scope.Received);
        }

        [Fact]
        public void MaskTestPassesThenFails()
        {
            StandInScope scope;
            ITekScope tek = Connect(out scope);
            scope.FailingWaveforms = 2;
            tek.MaskID = "2";
            tek.MaskSourceID = "CH1";
            tek.HorizontalMaskTolerence = "05";
            tek.VerticalMaskTolerence = "1";
            tek.MaskTestCount = "10";
            // Ten waveforms are tested against a pass threshold of eight. Two failures leave 8
            // passed, so the result is PASSED; the three failures set below leave 7, so it is
            // FAILED.
            tek.SetMaskTestThreshold = "8";
            tek.MaskState = "ON";
            tek.SetMaskChannel();
            tek.SetMaskToleranceHorizontal();
            tek.SetMaskVerToleranceVertical();
            tek.SetNumberofWaveformToTest();
            tek.SetMaskPassThreshold();
            tek.TurnOnOffMask();
            tek.GetMaskState();
            Assert.Equal("ON\n", tek.Result);
            tek.GetMaskTestStatus();
            Assert.Equal("PASSED\n", tek.Result);
            scope.FailingWaveforms = 3;
            tek.GetMaskTestStatus();
            Assert.Equal("FAILED\n", tek.Result);
            // Tolerances "05" and "1" go out as .05 and .1, each followed by an update, and MaskID
            // "2" becomes MASK2.
            Assert.Equal(new[]
            {
                "MASK:MASK2:SOURCE CH1", "MASK:MASK2:TOLerance:HORizontal .05", "MASK:MASK2:TOLerance:UPDatenow",
                "MASK:MASK2:TOLerance:VERTical .1", "MASK:MASK2:TOLerance:UPDatenow", "MASK:TEST:WAVEFORMS 10",
                "MASK:MASK2:TEST:THRESHOLD 8", "MASK:MASK2:TEST:STATE ON", "MASK:MASK2:TEST:STATE?",
                "MASK:MASK2:TEST:STATUS?", "MASK:MASK2:TEST:STATUS?"
            }, scope.Received);
        }
    }
}
