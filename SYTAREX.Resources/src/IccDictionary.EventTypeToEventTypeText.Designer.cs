namespace SYTAREX.Resources {
    public partial class IccDictionary {
        
        public static string EventType_351 {
            get {
                return ResourceManager.GetString("EventType_351", resourceCulture);
            }
        }
        
        public static string EventType_36 {
            get {
                return ResourceManager.GetString("EventType_36", resourceCulture);
            }
        }
        
        public static string EventType_360 {
            get {
                return ResourceManager.GetString("EventType_360", resourceCulture);
            }
        }
        
        public static string EventType_361 {
            get {
                return ResourceManager.GetString("EventType_361", resourceCulture);
            }
        }
        
        public static string EventType_362 {
            get {
                return ResourceManager.GetString("EventType_362", resourceCulture);
            }
        }
        
        public static string EventType_37 {
            get {
                return ResourceManager.GetString("EventType_37", resourceCulture);
            }
        }
        
        public static string EventType_38 {
            get {
                return ResourceManager.GetString("EventType_38", resourceCulture);
            }
        }
        
        public static string EventType_39 {
            get {
                return ResourceManager.GetString("EventType_39", resourceCulture);
            }
        }
        
        public static string EventType_4 {
            get {
                return ResourceManager.GetString("EventType_4", resourceCulture);
            }
        }
        
        public static string EventType_40 {
            get {
                return ResourceManager.GetString("EventType_40", resourceCulture);
            }
        }
        
        public static string EventType_401 {
            get {
                return ResourceManager.GetString("EventType_401", resourceCulture);
            }
        }
        
        public static string EventType_41 {
            get {
                return ResourceManager.GetString("EventType_41", resourceCulture);
            }
        }
        
        public static string EventType_42 {
            get {
                return ResourceManager.GetString("EventType_42", resourceCulture);
            }
        }
        
        public static string EventType_43 {
            get {
                return ResourceManager.GetString("EventType_43", resourceCulture);
            }
        }
        
        public static string EventType_44 {
            get {
                return ResourceManager.GetString("EventType_44", resourceCulture);
            }
        }
        
        public static string EventType_45 {
            get {
                return ResourceManager.GetString("EventType_45", resourceCulture);
            }
        }
        
        public static string EventType_46 {
            get {
                return ResourceManager.GetString("EventType_46", resourceCulture);
            }
        }
        
        public static string EventType_47 {
            get {
                return ResourceManager.GetString("EventType_47", resourceCulture);
            }
        }
        
        public static string EventType_48 {
            get {
                return ResourceManager.GetString("EventType_48", resourceCulture);
            }
        }
        
        public static string EventType_49 {
            get {
                return ResourceManager.GetString("EventType_49", resourceCulture);
            }
        }
        
        public static string EventType_5 {
            get {
                return ResourceManager.GetString("EventType_5", resourceCulture);
            }
        }
        
        public static string EventType_50 {
            get {
                return ResourceManager.GetString("EventType_50", resourceCulture);
            }
        }
        
        public static string EventType_501 {
            get {
                return ResourceManager.GetString("EventType_501", resourceCulture);
            }
        }
        
        public static string EventType_502 {
            get {
                return ResourceManager.GetString("EventType_502", resourceCulture);
            }
        }
        
        public static string EventType_503 {
            get {
                return ResourceManager.GetString("EventType_503", resourceCulture);
            }
        }
        
        public static string EventType_504 {
            get {
                return ResourceManager.GetString("EventType_504", resourceCulture);
            }
        }
        
        public static string EventType_505 {
            get {
                return ResourceManager.GetString("EventType_505", resourceCulture);
            }
        }
        
        public static string EventType_506 {
            get {
                return ResourceManager.GetString("EventType_506", resourceCulture);
            }
        }
        
        public static string EventType_507 {
            get {
                return ResourceManager.GetString("EventType_507", resourceCulture);
            }
        }
        
        public static string EventType_51 {
            get {
                return ResourceManager.GetString("EventType_51", resourceCulture);
            }
        }
        
        public static string EventType_52 {
            get {
                return ResourceManager.GetString("EventType_52", resourceCulture);
            }
        }
        
        public static string EventType_521 {
            get {
                return ResourceManager.GetString("EventType_521", resourceCulture);
            }
        }
        
        public static string EventType_522 {
            get {
                return ResourceManager.GetString("EventType_522", resourceCulture);
            }
        }
        
        public static string EventType_53 {
            get {
                return ResourceManager.GetString("EventType_53", resourceCulture);
            }
        }
        
        public static string EventType_54 {
            get {
                return ResourceManager.GetString("EventType_54", resourceCulture);
            }
        }
        
        public static string EventType_55 {
            get {
                return ResourceManager.GetString("EventType_55", resourceCulture);
            }
        }
        
        public static string EventType_550 {
            get {
                return ResourceManager.GetString("EventType_550", resourceCulture);
            }
        }
        
        public static string EventType_551 {
            get {
                return ResourceManager.GetString("EventType_551", resourceCulture);
            }
        }
        
        public static string EventType_56 {
            get {
                return ResourceManager.GetString("EventType_56", resourceCulture);
            }
        }
        
        public static string EventType_57 {
            get {
                return ResourceManager.GetString("EventType_57", resourceCulture);
            }
        }
        
        public static string EventType_570 {
            get {
                return ResourceManager.GetString("EventType_570", resourceCulture);
            }
        }
        
        public static string EventType_571 {
            get {
                return ResourceManager.GetString("EventType_571", resourceCulture);
            }
        }
        
        public static string EventType_572 {
            get {
                return ResourceManager.GetString("EventType_572", resourceCulture);
            }
        }
        
        public static string EventType_573 {
            get {
                return ResourceManager.GetString("EventType_573", resourceCulture);
            }
        }
        
        public static string EventType_574 {
            get {
                return ResourceManager.GetString("EventType_574", resourceCulture);
            }
        }
        
        public static string EventType_575 {
            get {
                return ResourceManager.GetString("EventType_575", resourceCulture);
            }
        }
        
        public static string EventType_576 {
            get {
                return ResourceManager.GetString("EventType_576", resourceCulture);
            }
        }
        
        public static string EventType_58 {
            get {
                return ResourceManager.GetString("EventType_58", resourceCulture);
            }
        }
        
        public static string EventType_59 {
            get {
                return ResourceManager.GetString("EventType_59", resourceCulture);
            }
        }
        
        public static string EventType_6 {
            get {
                return ResourceManager.GetString("EventType_6", resourceCulture);
            }
        }
        
        public static string EventType_60 {
            get {
                return ResourceManager.GetString("EventType_60", resourceCulture);
            }
        }
        
        public static string EventType_61 {
            get {
                return ResourceManager.GetString("EventType_61", resourceCulture);
            }
        }
        
        public static string EventType_611 {
            get {
                return ResourceManager.GetString("EventType_611", resourceCulture);
            }
        }
        
        public static string EventType_612 {
            get {
                return ResourceManager.GetString("EventType_612", resourceCulture);
            }
        }
        
        public static string EventType_613 {
            get {
                return ResourceManager.GetString("EventType_613", resourceCulture);
            }
        }
        
        public static string EventType_614 {
            get {
                return ResourceManager.GetString("EventType_614", resourceCulture);
            }
        }
        
        public static string EventType_615 {
            get {
                return ResourceManager.GetString("EventType_615", resourceCulture);
            }
        }
        
        public static string EventType_616 {
            get {
                return ResourceManager.GetString("EventType_616", resourceCulture);
            }
        }
        
        public static string EventType_617 {
            get {
                return ResourceManager.GetString("EventType_617", resourceCulture);
            }
        }
        
        public static string EventType_618 {
            get {
                return ResourceManager.GetString("EventType_618", resourceCulture);
            }
        }
        
        public static string EventType_619 {
            get {
                return ResourceManager.GetString("EventType_619", resourceCulture);
            }
        }
        
        public static string EventType_62 {
            get {
                return ResourceManager.GetString("EventType_62", resourceCulture);
            }
        }
        
        public static string EventType_620 {
            get {
                return ResourceManager.GetString("EventType_620", resourceCulture);
            }
        }
        
        public static string EventType_621 {
            get {
                return ResourceManager.GetString("EventType_621", resourceCulture);
            }
        }
        
        public static string EventType_63 {
            get {
                return ResourceManager.GetString("EventType_63", resourceCulture);
            }
        }
        
        public static string EventType_631 {
            get {
                return ResourceManager.GetString("EventType_631", resourceCulture);
            }
        }
        
        public static string EventType_632 {
            get {
                return ResourceManager.GetString("EventType_632", resourceCulture);
            }
        }
        
        public static string EventType_633 {
            get {
                return ResourceManager.GetString("EventType_633", resourceCulture);
            }
        }
        
        public static string EventType_634 {
            get {
                return ResourceManager.GetString("EventType_634", resourceCulture);
            }
        }
        
        public static string EventType_635 {
            get {
                return ResourceManager.GetString("EventType_635", resourceCulture);
            }
        }
        
        public static string EventType_636 {
            get {
                return ResourceManager.GetString("EventType_636", resourceCulture);
            }
        }
        
        public static string EventType_637 {
            get {
                return ResourceManager.GetString("EventType_637", resourceCulture);
            }
        }
        
        public static string EventType_638 {
            get {
                return ResourceManager.GetString("EventType_638", resourceCulture);
            }
        }
        
        public static string EventType_639 {
            get {
                return ResourceManager.GetString("EventType_639", resourceCulture);
            }
        }
        
        public static string EventType_64 {
            get {
                return ResourceManager.GetString("EventType_64", resourceCulture);
            }
        }
        
        public static string EventType_640 {
            get {
                return ResourceManager.GetString("EventType_640", resourceCulture);
            }
        }
        
        public static string EventType_641 {
            get {
                return ResourceManager.GetString("EventType_641", resourceCulture);
            }
        }
        
        public static string EventType_642 {
            get {
                return ResourceManager.GetString("EventType_642", resourceCulture);
            }
        }
        
        public static string EventType_643 {
            get {
                return ResourceManager.GetString("EventType_643", resourceCulture);
            }
        }
        
        public static string EventType_644 {
            get {
                return ResourceManager.GetString("EventType_644", resourceCulture);
            }
        }
        
        public static string EventType_645 {
            get {
                return ResourceManager.GetString("EventType_645", resourceCulture);
            }
        }
        
        public static string EventType_646 {
            get {
                return ResourceManager.GetString("EventType_646", resourceCulture);
            }
        }
        
        public static string EventType_647 {
            get {
                return ResourceManager.GetString("EventType_647", resourceCulture);
            }
        }
        
        public static string EventType_648 {
            get {
                return ResourceManager.GetString("EventType_648", resourceCulture);
            }
        }
        
        public static string EventType_649 {
            get {
                return ResourceManager.GetString("EventType_649", resourceCulture);
            }
        }
        
        public static string EventType_65 {
            get {
                return ResourceManager.GetString("EventType_65", resourceCulture);
            }
        }
        
        public static string EventType_650 {
            get {
                return ResourceManager.GetString("EventType_650", resourceCulture);
            }
        }
        
        public static string EventType_651 {
            get {
                return ResourceManager.GetString("EventType_651", resourceCulture);
            }
        }
        
        public static string EventType_652 {
            get {
                return ResourceManager.GetString("EventType_652", resourceCulture);
            }
        }
        
        public static string EventType_653 {
            get {
                return ResourceManager.GetString("EventType_653", resourceCulture);
            }
        }
        
        public static string EventType_654 {
            get {
                return ResourceManager.GetString("EventType_654", resourceCulture);
            }
        }
        
        public static string EventType_655 {
            get {
                return ResourceManager.GetString("EventType_655", resourceCulture);
            }
        }
        
        public static string EventType_656 {
            get {
                return ResourceManager.GetString("EventType_656", resourceCulture);
            }
        }
        
        public static string EventType_657 {
            get {
                return ResourceManager.GetString("EventType_657", resourceCulture);
            }
        }
        
        public static string EventType_658 {
            get {
                return ResourceManager.GetString("EventType_658", resourceCulture);
            }
        }
        
        public static string EventType_66 {
            get {
                return ResourceManager.GetString("EventType_66", resourceCulture);
            }
        }
        
        public static string EventType_67 {
            get {
                return ResourceManager.GetString("EventType_67", resourceCulture);
            }
        }
        
        public static string EventType_670 {
            get {
                return ResourceManager.GetString("EventType_670", resourceCulture);
            }
        }
        
        public static string EventType_671 {
            get {
                return ResourceManager.GetString("EventType_671", resourceCulture);
            }
        }
        
        public static string EventType_672 {
            get {
                return ResourceManager.GetString("EventType_672", resourceCulture);
            }
        }
        
        public static string EventType_673 {
            get {
                return ResourceManager.GetString("EventType_673", resourceCulture);
            }
        }
        
        public static string EventType_674 {
            get {
                return ResourceManager.GetString("EventType_674", resourceCulture);
            }
        }
        
        public static string EventType_675 {
            get {
                return ResourceManager.GetString("EventType_675", resourceCulture);
            }
        }
        
        public static string EventType_676 {
            get {
                return ResourceManager.GetString("EventType_676", resourceCulture);
            }
        }
        
        public static string EventType_677 {
            get {
                return ResourceManager.GetString("EventType_677", resourceCulture);
            }
        }
        
        public static string EventType_678 {
            get {
                return ResourceManager.GetString("EventType_678", resourceCulture);
            }
        }
        
        public static string EventType_68 {
            get {
                return ResourceManager.GetString("EventType_68", resourceCulture);
            }
        }
        
        public static string EventType_680 {
            get {
                return ResourceManager.GetString("EventType_680", resourceCulture);
            }
        }
        
        public static string EventType_69 {
            get {
                return ResourceManager.GetString("EventType_69", resourceCulture);
            }
        }
        
        public static string EventType_690 {
            get {
                return ResourceManager.GetString("EventType_690", resourceCulture);
            }
        }
        
        public static string EventType_691 {
            get {
                return ResourceManager.GetString("EventType_691", resourceCulture);
            }
        }
        
        public static string EventType_692 {
            get {
                return ResourceManager.GetString("EventType_692", resourceCulture);
            }
        }
        
        public static string EventType_70 {
            get {
                return ResourceManager.GetString("EventType_70", resourceCulture);
            }
        }
        
        public static string EventType_700 {
            get {
                return ResourceManager.GetString("EventType_700", resourceCulture);
            }
        }
        
        public static string EventType_701 {
            get {
                return ResourceManager.GetString("EventType_701", resourceCulture);
            }
        }
        
        public static string EventType_71 {
            get {
                return ResourceManager.GetString("EventType_71", resourceCulture);
            }
        }
        
        public static string EventType_710 {
            get {
                return ResourceManager.GetString("EventType_710", resourceCulture);
            }
        }
        
        public static string EventType_711 {
            get {
                return ResourceManager.GetString("EventType_711", resourceCulture);
            }
        }
        
        public static string EventType_712 {
            get {
                return ResourceManager.GetString("EventType_712", resourceCulture);
            }
        }
        
        public static string EventType_713 {
            get {
                return ResourceManager.GetString("EventType_713", resourceCulture);
            }
        }
        
        public static string EventType_714 {
            get {
                return ResourceManager.GetString("EventType_714", resourceCulture);
            }
        }
        
        public static string EventType_715 {
            get {
                return ResourceManager.GetString("EventType_715", resourceCulture);
            }
        }
        
        public static string EventType_716 {
            get {
                return ResourceManager.GetString("EventType_716", resourceCulture);
            }
        }
        
        public static string EventType_717 {
            get {
                return ResourceManager.GetString("EventType_717", resourceCulture);
            }
        }
        
        public static string EventType_718 {
            get {
                return ResourceManager.GetString("EventType_718", resourceCulture);
            }
        }
        
        public static string EventType_719 {
            get {
                return ResourceManager.GetString("EventType_719", resourceCulture);
            }
        }
        
        public static string EventType_72 {
            get {
                return ResourceManager.GetString("EventType_72", resourceCulture);
            }
        }
        
        public static string EventType_720 {
            get {
                return ResourceManager.GetString("EventType_720", resourceCulture);
            }
        }
        
        public static string EventType_73 {
            get {
                return ResourceManager.GetString("EventType_73", resourceCulture);
            }
        }

        public static string EventType_74 {
            get {
                return ResourceManager.GetString("EventType_74", resourceCulture);
            }
        }

        public static string EventType_75 {
            get {
                return ResourceManager.GetString("EventType_75", resourceCulture);
            }
        }

        public static string EventType_751 {
            get {
                return ResourceManager.GetString("EventType_751", resourceCulture);
            }
        }

        public static string EventType_752 {
            get {
                return ResourceManager.GetString("EventType_752", resourceCulture);
            }
        }

        public static string EventType_753 {
            get {
                return ResourceManager.GetString("EventType_753", resourceCulture);
            }
        }

        public static string EventType_76 {
            get {
                return ResourceManager.GetString("EventType_76", resourceCulture);
            }
        }

        public static string EventType_77 {
            get {
                return ResourceManager.GetString("EventType_77", resourceCulture);
            }
        }

        public static string EventType_78 {
            get {
                return ResourceManager.GetString("EventType_78", resourceCulture);
            }
        }

        public static string EventType_79 {
            get {
                return ResourceManager.GetString("EventType_79", resourceCulture);
            }
        }

        public static string EventType_80 {
            get {
                return ResourceManager.GetString("EventType_80", resourceCulture);
            }
        }

        public static string EventType_81 {
            get {
                return ResourceManager.GetString("EventType_81", resourceCulture);
            }
        }

        public static string EventType_82 {
            get {
                return ResourceManager.GetString("EventType_82", resourceCulture);
            }
        }

        public static string EventType_83 {
            get {
                return ResourceManager.GetString("EventType_83", resourceCulture);
            }
        }

        public static string EventType_85 {
            get {
                return ResourceManager.GetString("EventType_85", resourceCulture);
            }
        }

        public static string EventType_86 {
            get {
                return ResourceManager.GetString("EventType_86", resourceCulture);
            }
        }

        public static string EventType_87 {
            get {
                return ResourceManager.GetString("EventType_87", resourceCulture);
            }
        }

        public static string EventType_88 {
            get {
                return ResourceManager.GetString("EventType_88", resourceCulture);
            }
        }

        public static string EventType_89 {
            get {
                return ResourceManager.GetString("EventType_89", resourceCulture);
            }
        }

        public static string EventType_91 {
            get {
                return ResourceManager.GetString("EventType_91", resourceCulture);
            }
        }

        public static string EventType_92 {
            get {
                return ResourceManager.GetString("EventType_92", resourceCulture);
            }
        }

        public static string EventType_93 {
            get {
                return ResourceManager.GetString("EventType_93", resourceCulture);
            }
        }

        public static string EventType_94 {
            get {
                return ResourceManager.GetString("EventType_94", resourceCulture);
            }
        }

        public static string EventType_95 {
            get {
                return ResourceManager.GetString("EventType_95", resourceCulture);
            }
        }

        public static string EventType_9901 {
            get {
                return ResourceManager.GetString("EventType_9901", resourceCulture);
            }
        }

        public static string EventType_9902 {
            get {
                return ResourceManager.GetString("EventType_9902", resourceCulture);
            }
        }

        public static string EventType_9903 {
            get {
                return ResourceManager.GetString("EventType_9903", resourceCulture);
            }
        }

        public static string EventType_NullEvent {
            get {
                return ResourceManager.GetString("EventType_NullEvent", resourceCulture);
            }
        }

        public static string EventType_UnknownEventType {
            get {
                return ResourceManager.GetString("EventType_UnknownEventType", resourceCulture);
            }
        }

        public static string EventTypeDef_Alarm {
            get {
                return ResourceManager.GetString("EventTypeDef_Alarm", resourceCulture);
            }
        }

        public static string EventTypeDef_Failure {
            get {
                return ResourceManager.GetString("EventTypeDef_Failure", resourceCulture);
            }
        }

        public static string EventTypeDef_General {
            get {
                return ResourceManager.GetString("EventTypeDef_General", resourceCulture);
            }
        }

        public static string EventTypeDef_GroupId {
            get {
                return ResourceManager.GetString("EventTypeDef_GroupId", resourceCulture);
            }
        }

        public static string EventTypeDef_Header {
            get {
                return ResourceManager.GetString("EventTypeDef_Header", resourceCulture);
            }
        }

        public static string EventTypeDef_IccId {
            get {
                return ResourceManager.GetString("EventTypeDef_IccId", resourceCulture);
            }
        }

        public static string EventTypeDef_InfoText {
            get {
                return ResourceManager.GetString("EventTypeDef_InfoText", resourceCulture);
            }
        }

        public static string EventTypeDef_Name {
            get {
                return ResourceManager.GetString("EventTypeDef_Name", resourceCulture);
            }
        }

        public static string EventTypeDef_NotifyEMail {
            get {
                return ResourceManager.GetString("EventTypeDef_NotifyEMail", resourceCulture);
            }
        }

        public static string EventTypeDef_NotifyPopup {
            get {
                return ResourceManager.GetString("EventTypeDef_NotifyPopup", resourceCulture);
            }
        }

        public static string EventTypeDef_NotifySMS {
            get {
                return ResourceManager.GetString("EventTypeDef_NotifySMS", resourceCulture);
            }
        }

        public static string EventTypeDef_Parameters {
            get {
                return ResourceManager.GetString("EventTypeDef_Parameters", resourceCulture);
            }
        }

        public static string EventTypeDef_Priority {
            get {
                return ResourceManager.GetString("EventTypeDef_Priority", resourceCulture);
            }
        }

        public static string EventTypeDef_TabNotification {
            get {
                return ResourceManager.GetString("EventTypeDef_TabNotification", resourceCulture);
            }
        }

        public static string EventTypeDef_TabParameters {
            get {
                return ResourceManager.GetString("EventTypeDef_TabParameters", resourceCulture);
            }
        }

        public static string EventTypeDef_Text {
            get {
                return ResourceManager.GetString("EventTypeDef_Text", resourceCulture);
            }
        }

        public static string EventTypeDef_Trace {
            get {
                return ResourceManager.GetString("EventTypeDef_Trace", resourceCulture);
            }
        }

        public static string EventTypeDef_UserAction {
            get {
                return ResourceManager.GetString("EventTypeDef_UserAction", resourceCulture);
            }
        }

        public static string EventTypeText_1 {
            get {
                return ResourceManager.GetString("EventTypeText_1", resourceCulture);
            }
        }

        public static string EventTypeText_10 {
            get {
                return ResourceManager.GetString("EventTypeText_10", resourceCulture);
            }
        }

        public static string EventTypeText_1001 {
            get {
                return ResourceManager.GetString("EventTypeText_1001", resourceCulture);
            }
        }

        public static string EventTypeText_1002 {
            get {
                return ResourceManager.GetString("EventTypeText_1002", resourceCulture);
            }
        }

        public static string EventTypeText_1003 {
            get {
                return ResourceManager.GetString("EventTypeText_1003", resourceCulture);
            }
        }

        public static string EventTypeText_1004 {
            get {
                return ResourceManager.GetString("EventTypeText_1004", resourceCulture);
            }
        }

        public static string EventTypeText_101 {
            get {
                return ResourceManager.GetString("EventTypeText_101", resourceCulture);
            }
        }

        public static string EventTypeText_102 {
            get {
                return ResourceManager.GetString("EventTypeText_102", resourceCulture);
            }
        }

        public static string EventTypeText_103 {
            get {
                return ResourceManager.GetString("EventTypeText_103", resourceCulture);
            }
        }

        public static string EventTypeText_104 {
            get {
                return ResourceManager.GetString("EventTypeText_104", resourceCulture);
            }
        }

        public static string EventTypeText_11 {
            get {
                return ResourceManager.GetString("EventTypeText_11", resourceCulture);
            }
        }

        public static string EventTypeText_1100 {
            get {
                return ResourceManager.GetString("EventTypeText_1100", resourceCulture);
            }
        }

        public static string EventTypeText_1101 {
            get {
                return ResourceManager.GetString("EventTypeText_1101", resourceCulture);
            }
        }

        public static string EventTypeText_1102 {
            get {
                return ResourceManager.GetString("EventTypeText_1102", resourceCulture);
            }
        }

        public static string EventTypeText_1103 {
            get {
                return ResourceManager.GetString("EventTypeText_1103", resourceCulture);
            }
        }

        public static string EventTypeText_1104 {
            get {
                return ResourceManager.GetString("EventTypeText_1104", resourceCulture);
            }
        }

        public static string EventTypeText_1105 {
            get {
                return ResourceManager.GetString("EventTypeText_1105", resourceCulture);
            }
        }

        public static string EventTypeText_1106 {
            get {
                return ResourceManager.GetString("EventTypeText_1106", resourceCulture);
            }
        }

        public static string EventTypeText_111 {
            get {
                return ResourceManager.GetString("EventTypeText_111", resourceCulture);
            }
        }

        public static string EventTypeText_112 {
            get {
                return ResourceManager.GetString("EventTypeText_112", resourceCulture);
            }
        }

        public static string EventTypeText_113 {
            get {
                return ResourceManager.GetString("EventTypeText_113", resourceCulture);
            }
        }

        public static string EventTypeText_114 {
            get {
                return ResourceManager.GetString("EventTypeText_114", resourceCulture);
            }
        }

        public static string EventTypeText_115 {
            get {
                return ResourceManager.GetString("EventTypeText_115", resourceCulture);
            }
        }

        public static string EventTypeText_116 {
            get {
                return ResourceManager.GetString("EventTypeText_116", resourceCulture);
            }
        }

        public static string EventTypeText_117 {
            get {
                return ResourceManager.GetString("EventTypeText_117", resourceCulture);
            }
        }

        public static string EventTypeText_118 {
            get {
                return ResourceManager.GetString("EventTypeText_118", resourceCulture);
            }
        }

        public static string EventTypeText_119 {
            get {
                return ResourceManager.GetString("EventTypeText_119", resourceCulture);
            }
        }

        public static string EventTypeText_12 {
            get {
                return ResourceManager.GetString("EventTypeText_12", resourceCulture);
            }
        }

        public static string EventTypeText_1201 {
            get {
                return ResourceManager.GetString("EventTypeText_1201", resourceCulture);
            }
        }

        public static string EventTypeText_1202 {
            get {
                return ResourceManager.GetString("EventTypeText_1202", resourceCulture);
            }
        }

        public static string EventTypeText_1203 {
            get {
                return ResourceManager.GetString("EventTypeText_1203", resourceCulture);
            }
        }

        public static string EventTypeText_1204 {
            get {
                return ResourceManager.GetString("EventTypeText_1204", resourceCulture);
            }
        }

        public static string EventTypeText_121 {
            get {
                return ResourceManager.GetString("EventTypeText_121", resourceCulture);
            }
        }

        public static string EventTypeText_1211 {
            get {
                return ResourceManager.GetString("EventTypeText_1211", resourceCulture);
            }
        }

        public static string EventTypeText_1212 {
            get {
                return ResourceManager.GetString("EventTypeText_1212", resourceCulture);
            }
        }

        public static string EventTypeText_1213 {
            get {
                return ResourceManager.GetString("EventTypeText_1213", resourceCulture);
            }
        }

        public static string EventTypeText_1214 {
            get {
                return ResourceManager.GetString("EventTypeText_1214", resourceCulture);
            }
        }

        public static string EventTypeText_1215 {
            get {
                return ResourceManager.GetString("EventTypeText_1215", resourceCulture);
            }
        }

        public static string EventTypeText_122 {
            get {
                return ResourceManager.GetString("EventTypeText_122", resourceCulture);
            }
        }

        public static string EventTypeText_123 {
            get {
                return ResourceManager.GetString("EventTypeText_123", resourceCulture);
            }
        }

        public static string EventTypeText_1235 {
            get {
                return ResourceManager.GetString("EventTypeText_1235", resourceCulture);
            }
        }

        public static string EventTypeText_124 {
            get {
                return ResourceManager.GetString("EventTypeText_124", resourceCulture);
            }
        }

        public static string EventTypeText_1243 {
            get {
                return ResourceManager.GetString("EventTypeText_1243", resourceCulture);
            }
        }

        public static string EventTypeText_125 {
            get {
                return ResourceManager.GetString("EventTypeText_125", resourceCulture);
            }
        }

        public static string EventTypeText_126 {
            get {
                return ResourceManager.GetString("EventTypeText_126", resourceCulture);
            }
        }

        public static string EventTypeText_127 {
            get {
                return ResourceManager.GetString("EventTypeText_127", resourceCulture);
            }
        }

        public static string EventTypeText_128 {
            get {
                return ResourceManager.GetString("EventTypeText_128", resourceCulture);
            }
        }

        public static string EventTypeText_13 {
            get {
                return ResourceManager.GetString("EventTypeText_13", resourceCulture);
            }
        }

        public static string EventTypeText_1301 {
            get {
                return ResourceManager.GetString("EventTypeText_1301", resourceCulture);
            }
        }

        public static string EventTypeText_1302 {
            get {
                return ResourceManager.GetString("EventTypeText_1302", resourceCulture);
            }
        }

        public static string EventTypeText_1303 {
            get {
                return ResourceManager.GetString("EventTypeText_1303", resourceCulture);
            }
        }

        public static string EventTypeText_1304 {
            get {
                return ResourceManager.GetString("EventTypeText_1304", resourceCulture);
            }
        }

        public static string EventTypeText_1305 {
            get {
                return ResourceManager.GetString("EventTypeText_1305", resourceCulture);
            }
        }

        public static string EventTypeText_1306 {
            get {
                return ResourceManager.GetString("EventTypeText_1306", resourceCulture);
            }
        }

        public static string EventTypeText_1307 {
            get {
                return ResourceManager.GetString("EventTypeText_1307", resourceCulture);
            }
        }

        public static string EventTypeText_131 {
            get {
                return ResourceManager.GetString("EventTypeText_131", resourceCulture);
            }
        }

        public static string EventTypeText_1310 {
            get {
                return ResourceManager.GetString("EventTypeText_1310", resourceCulture);
            }
        }

        public static string EventTypeText_1311 {
            get {
                return ResourceManager.GetString("EventTypeText_1311", resourceCulture);
            }
        }

        public static string EventTypeText_1312 {
            get {
                return ResourceManager.GetString("EventTypeText_1312", resourceCulture);
            }
        }

        public static string EventTypeText_132 {
            get {
                return ResourceManager.GetString("EventTypeText_132", resourceCulture);
            }
        }

        public static string EventTypeText_135 {
            get {
                return ResourceManager.GetString("EventTypeText_135", resourceCulture);
            }
        }

        public static string EventTypeText_136 {
            get {
                return ResourceManager.GetString("EventTypeText_136", resourceCulture);
            }
        }

        public static string EventTypeText_140 {
            get {
                return ResourceManager.GetString("EventTypeText_140", resourceCulture);
            }
        }

        public static string EventTypeText_1401 {
            get {
                return ResourceManager.GetString("EventTypeText_1401", resourceCulture);
            }
        }

        public static string EventTypeText_141 {
            get {
                return ResourceManager.GetString("EventTypeText_141", resourceCulture);
            }
        }

        public static string EventTypeText_142 {
            get {
                return ResourceManager.GetString("EventTypeText_142", resourceCulture);
            }
        }

        public static string EventTypeText_143 {
            get {
                return ResourceManager.GetString("EventTypeText_143", resourceCulture);
            }
        }

        public static string EventTypeText_1501 {
            get {
                return ResourceManager.GetString("EventTypeText_1501", resourceCulture);
            }
        }

        public static string EventTypeText_1502 {
            get {
                return ResourceManager.GetString("EventTypeText_1502", resourceCulture);
            }
        }

        public static string EventTypeText_151 {
            get {
                return ResourceManager.GetString("EventTypeText_151", resourceCulture);
            }
        }

        public static string EventTypeText_1510 {
            get {
                return ResourceManager.GetString("EventTypeText_1510", resourceCulture);
            }
        }

        public static string EventTypeText_1511 {
            get {
                return ResourceManager.GetString("EventTypeText_1511", resourceCulture);
            }
        }

        public static string EventTypeText_1512 {
            get {
                return ResourceManager.GetString("EventTypeText_1512", resourceCulture);
            }
        }

        public static string EventTypeText_1513 {
            get {
                return ResourceManager.GetString("EventTypeText_1513", resourceCulture);
            }
        }

        public static string EventTypeText_1514 {
            get {
                return ResourceManager.GetString("EventTypeText_1514", resourceCulture);
            }
        }

        public static string EventTypeText_1515 {
            get {
                return ResourceManager.GetString("EventTypeText_1515", resourceCulture);
            }
        }

        public static string EventTypeText_1516 {
            get {
                return ResourceManager.GetString("EventTypeText_1516", resourceCulture);
            }
        }
    }
}
