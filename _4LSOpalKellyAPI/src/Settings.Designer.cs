namespace _4LSOpalKellyAPI {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10" +
        ".0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>CRReg;A;B;C;D;E;F </string>
  <string>STS1Reg;A;B;C;D;E;F</string>
  <string>STS2Reg;A;B;C;D;E;F</string>
  <string>STS3Reg;A;B;C;D;E;F</string>
  <string>BLOReg;A;B;C;D;E;F</string>
  <string>CT1Reg;A;B;C;D;E;F</string>
  <string>CT2Reg;A;B;C;D;E;F</string>
  <string>CT3Reg;A;B;C;D;E;F</string>
  <string>EORReg;A;B;C;D;E;F</string>
  <string>PBCReg;A;B;C;D;E;F</string>
  <string>PLVDReg;A;B;C;D;E;F</string>
  <string>TMXReg;A;B;C;D;E;F;ALL</string>
  <string>TMDReg;A;B;C;D;E;F</string>
  <string>TSQ1L1Reg;A;B;C;D;E;F</string>
  <string>TSQ2L1Reg;A;B;C;D;E;F</string>
  <string>TSQ3L1Reg;A;B;C;D;E;F</string>
  <string>TDSL1Reg;A;B;C;D;E;F</string>
  <string>TSQ1L2Reg;A;B;C;D;E;F</string>
  <string>TSQ2L2Reg;A;B;C;D;E;F</string>
  <string>TSQ3L2Reg;A;B;C;D;E;F</string>
  <string>TDSL2Reg;A;B;C;D;E;F</string>
  <string>SMT1Reg;A;B;C;D;E;F;ALL</string>
  <string>SMT2Reg;A;B;C;D;E;F;ALL</string>
  <string>SROIReg;A;B;C;D;E;F;ALL</string>
  <string>EROIReg;A;B;C;D;E;F;ALL</string>
  <string>TEMPReg;A;B;C;D;E;F</string>
  <string>RRQReg;A;B;C;D;E;F</string>
  <string>STS4Reg;A;B;C;D;E;F</string>
  <string>STS5Reg;A;B;C;D;E;F</string>
  <string>STS6Reg;A;B;C;D;E;F</string>
  <string>fpga_version_major</string>
  <string>fpga_version_minor</string>
  <string>sensor_spi_register_address</string>
  <string>timing_gen_en</string>
  <string>auto_start_up</string>
  <string>led_activate</string>
  <string>sensor_adc_mode</string>
  <string>reset_mclk_change</string>
  <string>ext_sync</string>
  <string>fpga_clk_select_mode</string>
  <string>fpga_select_mode</string>
  <string>rst_cvc_off</string>
  <string>rst_cds_off</string>
  <string>sample_off</string>
  <string>start_ad_off</string>
  <string>start_readout_off</string>
  <string>rst_sp_off</string>
  <string>rst_sp_cds_en</string>
  <string>trigger</string>
  <string>sequence</string>
  <string>segment_select</string>
  <string>topbtm_select</string>
  <string>vrst_special</string>
  <string>mclk_enable</string>
  <string>n_rst_spi</string>
  <string>n_rst_pll</string>
  <string>n_rst_logic</string>
  <string>training_done_check</string>
  <string>training_pattern</string>
  <string>video_switch_dest</string>
  <string>data_output_enable</string>
  <string>test_pattern_enable</string>
  <string>test_pattern_select</string>
  <string>outputs_per_segment</string>
  <string>jtag_image_select</string>
  <string>LPM_REG_WRITE</string>
  <string>LPM_VAL_WRITE</string>
  <string>LPM_CLEAR</string>
  <string>LPM_RED</string>
  <string>LPM_GREEN</string>
  <string>LPM_BLUE</string>
  <string>line_rate_clocks_MSB</string>
  <string>line_rate_clocks_LSB</string>
  <string>TIMING_8BIT_STARTAD</string>
  <string>TIMING_8BIT_RESETA</string>
  <string>TIMING_8BIT_RESETB</string>
  <string>TIMING_8BIT_EXPOSURE</string>
  <string>TIMING_8BIT_SAMPLE</string>
  <string>TIMING_8BIT_READOUT</string>
  <string>TIMING_8BIT_IDLE</string>
  <string>TIMING_12BIT_STARTAD</string>
  <string>TIMING_12BIT_RESETA</string>
  <string>TIMING_12BIT_RESETB</string>
  <string>TIMING_12BIT_EXPOSURE</string>
  <string>TIMING_12BIT_SAMPLE</string>
  <string>TIMING_12BIT_READOUT</string>
  <string>TIMING_12BIT_IDLE</string>
</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection HiddenRegisters {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["HiddenRegisters"]));
            }
            set {
                this["HiddenRegisters"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>CRReg</string>
  <string>EORReg</string>
  <string>STS2Reg</string>
  <string>STS4Reg</string>
  <string>STS5Reg</string>
  <string>STS6Reg</string>
  <string>TEMPReg</string>
  <string>TMDReg</string>
  <string>TSQ1L1Reg</string>
  <string>TSQ2L1Reg</string>
  <string>TSQ3L1Reg</string>
  <string>TSQ3L2Reg</string>
  <string>TSQ2L2Reg</string>
  <string>TSQ1L2Reg</string>
  <string>TDSL1Reg</string>
  <string>TDSL2Reg</string>
  <string>TSQ3L2Reg</string>
  <string>roi_enable</string>
  <string>roi_columns</string>
</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection ReadOnlyRegisters {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ReadOnlyRegisters"]));
            }
            set {
                this["ReadOnlyRegisters"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />")]
        public global::System.Collections.Specialized.StringCollection WriteOnlyRegisters {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["WriteOnlyRegisters"]));
            }
            set {
                this["WriteOnlyRegisters"] = value;
            }
        }
    }
}
