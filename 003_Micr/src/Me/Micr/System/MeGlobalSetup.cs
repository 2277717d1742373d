/*
 * Maps the company settings table ME240470 to an Entity Framework entity with one row per company,
 * keyed by CompanyId, and adds a static lookup that finds a company's row from its database name.
 * Six folder-component and six name-component char columns each get a named property and a pair of
 * 1-based indexed methods: one reads a slot, the other stores a new value and returns the old one.
 * Fifty tinyint option columns are stored as raw bytes and exposed through bool views.
 * MeOptions(int) reads those views by number, and that is how EnableCheckAudit reads option 1. Get
 * first resolves the company id from SY01500 and only then loads the row by key, so both queries
 * run through one SystemModel over the caller's connection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlClient;
using System.Linq;

namespace Me.Micr.System
{
    /// <summary>
    /// The Table and Column attributes tie each property to a fixed database name, so renaming a
    /// property leaves the mapping unchanged. Changing a Column name or TypeName changes which
    /// column Entity Framework reads and writes.
    /// </summary>
    [Table("ME240470")]
    public class MeGlobalSetup
    {
        /// <summary>
        /// The option flag that switches check auditing on for every company.
        /// </summary>
        private const int EnableCheckAuditOption = 1;

        /// <summary>
        /// CompanyId is the only key column, so each company has at most one row here, and Get can
        /// load that row with Find using this value alone; Order = 0 gives its position in the key.
        /// </summary>
        [Key]
        [Column("CMPANYID", TypeName = "smallint", Order = 0)]
        public short CompanyId { get; set; }

        /// <summary>
        /// The six folder-component slots are independent columns. Nothing in this class orders,
        /// trims or validates them beyond the 31-character MaxLength. Because the column type is
        /// char, values read back from SQL Server can carry trailing padding spaces.
        /// </summary>
        [Column("MEFOLDERCOMP_1", TypeName = "char")]
        [MaxLength(31)]
        public string MeFolderComponents_1 { get; set; }

        [Column("MEFOLDERCOMP_2", TypeName = "char")]
        [MaxLength(31)]
        public string MeFolderComponents_2 { get; set; }

        [Column("MEFOLDERCOMP_3", TypeName = "char")]
        [MaxLength(31)]
        public string MeFolderComponents_3 { get; set; }

        [Column("MEFOLDERCOMP_4", TypeName = "char")]
        [MaxLength(31)]
        public string MeFolderComponents_4 { get; set; }

        [Column("MEFOLDERCOMP_5", TypeName = "char")]
        [MaxLength(31)]
        public string MeFolderComponents_5 { get; set; }

        [Column("MEFOLDERCOMP_6", TypeName = "char")]
        [MaxLength(31)]
        public string MeFolderComponents_6 { get; set; }

        /// <summary>
        /// Reads a folder-component slot by its 1-based number, so index 1 maps to
        /// MeFolderComponents_1 and index 6 to MeFolderComponents_6. Zero, negative numbers and
        /// anything above 6 throw IndexOutOfRangeException instead of returning null, so a loop
        /// over the slots has to run from 1 to 6 inclusive.
        /// </summary>
        public string MeFolderComponents(int index)
        {
            switch (index)
            {
                // Each case returns the property as it stands, padding included, and that is null
                // if the property was never set or the column held NULL.
                case 1: return MeFolderComponents_1;
                case 2: return MeFolderComponents_2;
                case 3: return MeFolderComponents_3;
                case 4: return MeFolderComponents_4;
                case 5: return MeFolderComponents_5;
                case 6: return MeFolderComponents_6;
                default: throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Writes value into the chosen slot and returns what the slot held before, so a caller can
        /// restore it later. Example: if slot 2 holds "A", MeFolderComponents(2, "B") returns "A"
        /// and leaves "B" in MeFolderComponents_2. An index outside 1 to 6 throws before anything
        /// is written. The change reaches the table only when a context tracking this entity saves
        /// changes.
        /// </summary>
        public string MeFolderComponents(int index, string value)
        {
            switch (index)
            {
                // The old value is captured before the assignment. If these two statements were
                // swapped, the method would return the new value instead of the previous one.
                case 1: string emc1 = MeFolderComponents_1; MeFolderComponents_1 = value; return emc1;
                case 2: string emc2 = MeFolderComponents_2; MeFolderComponents_2 = value; return emc2;
                case 3: string emc3 = MeFolderComponents_3; MeFolderComponents_3 = value; return emc3;
                case 4: string emc4 = MeFolderComponents_4; MeFolderComponents_4 = value; return emc4;
                case 5: string emc5 = MeFolderComponents_5; MeFolderComponents_5 = value; return emc5;
                case 6: string emc6 = MeFolderComponents_6; MeFolderComponents_6 = value; return emc6;
                default: throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// The six name-component columns follow the same layout as the folder components: char
        /// columns with a MaxLength of 31, reached by name or through the 1-based MeNameComponents
        /// methods.
        /// </summary>
        [Column("ME_NAMECOMP_1", TypeName = "char")]
        [MaxLength(31)]
        public string MeNameComponents_1 { get; set; }

        [Column("ME_NAMECOMP_2", TypeName = "char")]
        [MaxLength(31)]
        public string MeNameComponents_2 { get; set; }

        [Column("ME_NAMECOMP_3", TypeName = "char")]
        [MaxLength(31)]
        public string MeNameComponents_3 { get; set; }

        [Column("ME_NAMECOMP_4", TypeName = "char")]
        [MaxLength(31)]
        public string MeNameComponents_4 { get; set; }

        [Column("ME_NAMECOMP_5", TypeName = "char")]
        [MaxLength(31)]
        public string MeNameComponents_5 { get; set; }

        [Column("ME_NAMECOMP_6", TypeName = "char")]
        [MaxLength(31)]
        public string MeNameComponents_6 { get; set; }

        /// <summary>
        /// Uses the same 1-based lookup as MeFolderComponents(int), but over the name-component
        /// columns; an index outside 1 to 6 throws IndexOutOfRangeException.
        /// </summary>
        public string MeNameComponents(int index)
        {
            switch (index)
            {
                case 1: return MeNameComponents_1;
                case 2: return MeNameComponents_2;
                case 3: return MeNameComponents_3;
                case 4: return MeNameComponents_4;
                case 5: return MeNameComponents_5;
                case 6: return MeNameComponents_6;
                default: throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Swaps a name-component slot and returns its previous value, capturing the old value
        /// before assigning, as the folder-component setter does. For example, setting a null slot
        /// 4 to "X" returns null and stores "X".
        /// </summary>
        public string MeNameComponents(int index, string value)
        {
            switch (index)
            {
                case 1: string enc1 = MeNameComponents_1; MeNameComponents_1 = value; return enc1;
                case 2: string enc2 = MeNameComponents_2; MeNameComponents_2 = value; return enc2;
                case 3: string enc3 = MeNameComponents_3; MeNameComponents_3 = value; return enc3;
                case 4: string enc4 = MeNameComponents_4; MeNameComponents_4 = value; return enc4;
                case 5: string enc5 = MeNameComponents_5; MeNameComponents_5 = value; return enc5;
                case 6: string enc6 = MeNameComponents_6; MeNameComponents_6 = value; return enc6;
                default: throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// This byte holds the raw tinyint as stored, and Entity Framework maps it. The bool
        /// MeOptions_1 beside it is NotMapped and only converts, so every read and write of the
        /// flag goes through this column.
        /// </summary>
        [Column("ME_Options_1", TypeName = "tinyint")]
        public byte _MeOptions_1 { get; set; }

        /// <summary>
        /// The bool view treats any nonzero byte as true and always writes back exactly 1 or 0.
        /// Example: a stored 5 reads as true, and assigning true then stores 1. So reading a flag
        /// and writing it back can change the stored byte even though the bool stays the same.
        /// </summary>
        [NotMapped]
        public bool MeOptions_1
        {
            get { return _MeOptions_1 != 0; }
            // The literals 1u and 0u are unsigned ints, so the explicit byte cast is needed to
            // assign them to the tinyint-backed property.
            set { _MeOptions_1 = (byte)(value ? 1u : 0u); }
        }

        /// <summary>
        /// Options 2 through 50 repeat the pattern of option 1: each numbered byte column is the
        /// stored state, and its NotMapped bool partner converts to and from it.
        /// </summary>
        [Column("ME_Options_2", TypeName = "tinyint")]
        public byte _MeOptions_2 { get; set; }

        [NotMapped]
        public bool MeOptions_2
        {
            get { return _MeOptions_2 != 0; }
            set { _MeOptions_2 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_3", TypeName = "tinyint")]
        public byte _MeOptions_3 { get; set; }

        [NotMapped]
        public bool MeOptions_3
        {
            get { return _MeOptions_3 != 0; }
            set { _MeOptions_3 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_4", TypeName = "tinyint")]
        public byte _MeOptions_4 { get; set; }

        [NotMapped]
        public bool MeOptions_4
        {
            get { return _MeOptions_4 != 0; }
            set { _MeOptions_4 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_5", TypeName = "tinyint")]
        public byte _MeOptions_5 { get; set; }

        [NotMapped]
        public bool MeOptions_5
        {
            get { return _MeOptions_5 != 0; }
            set { _MeOptions_5 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_6", TypeName = "tinyint")]
        public byte _MeOptions_6 { get; set; }

        [NotMapped]
        public bool MeOptions_6
        {
            get { return _MeOptions_6 != 0; }
            set { _MeOptions_6 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_7", TypeName = "tinyint")]
        public byte _MeOptions_7 { get; set; }

        [NotMapped]
        public bool MeOptions_7
        {
            get { return _MeOptions_7 != 0; }
            set { _MeOptions_7 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_8", TypeName = "tinyint")]
        public byte _MeOptions_8 { get; set; }

        [NotMapped]
        public bool MeOptions_8
        {
            get { return _MeOptions_8 != 0; }
            set { _MeOptions_8 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_9", TypeName = "tinyint")]
        public byte _MeOptions_9 { get; set; }

        [NotMapped]
        public bool MeOptions_9
        {
            get { return _MeOptions_9 != 0; }
            set { _MeOptions_9 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_10", TypeName = "tinyint")]
        public byte _MeOptions_10 { get; set; }

        [NotMapped]
        public bool MeOptions_10
        {
            get { return _MeOptions_10 != 0; }
            set { _MeOptions_10 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_11", TypeName = "tinyint")]
        public byte _MeOptions_11 { get; set; }

        [NotMapped]
        public bool MeOptions_11
        {
            get { return _MeOptions_11 != 0; }
            set { _MeOptions_11 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_12", TypeName = "tinyint")]
        public byte _MeOptions_12 { get; set; }

        [NotMapped]
        public bool MeOptions_12
        {
            get { return _MeOptions_12 != 0; }
            set { _MeOptions_12 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_13", TypeName = "tinyint")]
        public byte _MeOptions_13 { get; set; }

        [NotMapped]
        public bool MeOptions_13
        {
            get { return _MeOptions_13 != 0; }
            set { _MeOptions_13 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_14", TypeName = "tinyint")]
        public byte _MeOptions_14 { get; set; }

        [NotMapped]
        public bool MeOptions_14
        {
            get { return _MeOptions_14 != 0; }
            set { _MeOptions_14 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_15", TypeName = "tinyint")]
        public byte _MeOptions_15 { get; set; }

        [NotMapped]
        public bool MeOptions_15
        {
            get { return _MeOptions_15 != 0; }
            set { _MeOptions_15 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_16", TypeName = "tinyint")]
        public byte _MeOptions_16 { get; set; }

        [NotMapped]
        public bool MeOptions_16
        {
            get { return _MeOptions_16 != 0; }
            set { _MeOptions_16 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_17", TypeName = "tinyint")]
        public byte _MeOptions_17 { get; set; }

        [NotMapped]
        public bool MeOptions_17
        {
            get { return _MeOptions_17 != 0; }
            set { _MeOptions_17 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_18", TypeName = "tinyint")]
        public byte _MeOptions_18 { get; set; }

        [NotMapped]
        public bool MeOptions_18
        {
            get { return _MeOptions_18 != 0; }
            set { _MeOptions_18 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_19", TypeName = "tinyint")]
        public byte _MeOptions_19 { get; set; }

        [NotMapped]
        public bool MeOptions_19
        {
            get { return _MeOptions_19 != 0; }
            set { _MeOptions_19 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_20", TypeName = "tinyint")]
        public byte _MeOptions_20 { get; set; }

        [NotMapped]
        public bool MeOptions_20
        {
            get { return _MeOptions_20 != 0; }
            set { _MeOptions_20 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_21", TypeName = "tinyint")]
        public byte _MeOptions_21 { get; set; }

        [NotMapped]
        public bool MeOptions_21
        {
            get { return _MeOptions_21 != 0; }
            set { _MeOptions_21 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_22", TypeName = "tinyint")]
        public byte _MeOptions_22 { get; set; }

        [NotMapped]
        public bool MeOptions_22
        {
            get { return _MeOptions_22 != 0; }
            set { _MeOptions_22 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_23", TypeName = "tinyint")]
        public byte _MeOptions_23 { get; set; }

        [NotMapped]
        public bool MeOptions_23
        {
            get { return _MeOptions_23 != 0; }
            set { _MeOptions_23 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_24", TypeName = "tinyint")]
        public byte _MeOptions_24 { get; set; }

        [NotMapped]
        public bool MeOptions_24
        {
            get { return _MeOptions_24 != 0; }
            set { _MeOptions_24 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_25", TypeName = "tinyint")]
        public byte _MeOptions_25 { get; set; }

        [NotMapped]
        public bool MeOptions_25
        {
            get { return _MeOptions_25 != 0; }
            set { _MeOptions_25 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_26", TypeName = "tinyint")]
        public byte _MeOptions_26 { get; set; }

        [NotMapped]
        public bool MeOptions_26
        {
            get { return _MeOptions_26 != 0; }
            set { _MeOptions_26 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_27", TypeName = "tinyint")]
        public byte _MeOptions_27 { get; set; }

        [NotMapped]
        public bool MeOptions_27
        {
            get { return _MeOptions_27 != 0; }
            set { _MeOptions_27 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_28", TypeName = "tinyint")]
        public byte _MeOptions_28 { get; set; }

        [NotMapped]
        public bool MeOptions_28
        {
            get { return _MeOptions_28 != 0; }
            set { _MeOptions_28 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_29", TypeName = "tinyint")]
        public byte _MeOptions_29 { get; set; }

        [NotMapped]
        public bool MeOptions_29
        {
            get { return _MeOptions_29 != 0; }
            set { _MeOptions_29 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_30", TypeName = "tinyint")]
        public byte _MeOptions_30 { get; set; }

        [NotMapped]
        public bool MeOptions_30
        {
            get { return _MeOptions_30 != 0; }
            set { _MeOptions_30 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_31", TypeName = "tinyint")]
        public byte _MeOptions_31 { get; set; }

        [NotMapped]
        public bool MeOptions_31
        {
            get { return _MeOptions_31 != 0; }
            set { _MeOptions_31 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_32", TypeName = "tinyint")]
        public byte _MeOptions_32 { get; set; }

        [NotMapped]
        public bool MeOptions_32
        {
            get { return _MeOptions_32 != 0; }
            set { _MeOptions_32 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_33", TypeName = "tinyint")]
        public byte _MeOptions_33 { get; set; }

        [NotMapped]
        public bool MeOptions_33
        {
            get { return _MeOptions_33 != 0; }
            set { _MeOptions_33 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_34", TypeName = "tinyint")]
        public byte _MeOptions_34 { get; set; }

        [NotMapped]
        public bool MeOptions_34
        {
            get { return _MeOptions_34 != 0; }
            set { _MeOptions_34 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_35", TypeName = "tinyint")]
        public byte _MeOptions_35 { get; set; }

        [NotMapped]
        public bool MeOptions_35
        {
            get { return _MeOptions_35 != 0; }
            set { _MeOptions_35 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_36", TypeName = "tinyint")]
        public byte _MeOptions_36 { get; set; }

        [NotMapped]
        public bool MeOptions_36
        {
            get { return _MeOptions_36 != 0; }
            set { _MeOptions_36 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_37", TypeName = "tinyint")]
        public byte _MeOptions_37 { get; set; }

        [NotMapped]
        public bool MeOptions_37
        {
            get { return _MeOptions_37 != 0; }
            set { _MeOptions_37 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_38", TypeName = "tinyint")]
        public byte _MeOptions_38 { get; set; }

        [NotMapped]
        public bool MeOptions_38
        {
            get { return _MeOptions_38 != 0; }
            set { _MeOptions_38 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_39", TypeName = "tinyint")]
        public byte _MeOptions_39 { get; set; }

        [NotMapped]
        public bool MeOptions_39
        {
            get { return _MeOptions_39 != 0; }
            set { _MeOptions_39 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_40", TypeName = "tinyint")]
        public byte _MeOptions_40 { get; set; }

        [NotMapped]
        public bool MeOptions_40
        {
            get { return _MeOptions_40 != 0; }
            set { _MeOptions_40 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_41", TypeName = "tinyint")]
        public byte _MeOptions_41 { get; set; }

        [NotMapped]
        public bool MeOptions_41
        {
            get { return _MeOptions_41 != 0; }
            set { _MeOptions_41 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_42", TypeName = "tinyint")]
        public byte _MeOptions_42 { get; set; }

        [NotMapped]
        public bool MeOptions_42
        {
            get { return _MeOptions_42 != 0; }
            set { _MeOptions_42 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_43", TypeName = "tinyint")]
        public byte _MeOptions_43 { get; set; }

        [NotMapped]
        public bool MeOptions_43
        {
            get { return _MeOptions_43 != 0; }
            set { _MeOptions_43 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_44", TypeName = "tinyint")]
        public byte _MeOptions_44 { get; set; }

        [NotMapped]
        public bool MeOptions_44
        {
            get { return _MeOptions_44 != 0; }
            set { _MeOptions_44 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_45", TypeName = "tinyint")]
        public byte _MeOptions_45 { get; set; }

        [NotMapped]
        public bool MeOptions_45
        {
            get { return _MeOptions_45 != 0; }
            set { _MeOptions_45 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_46", TypeName = "tinyint")]
        public byte _MeOptions_46 { get; set; }

        [NotMapped]
        public bool MeOptions_46
        {
            get { return _MeOptions_46 != 0; }
            set { _MeOptions_46 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_47", TypeName = "tinyint")]
        public byte _MeOptions_47 { get; set; }

        [NotMapped]
        public bool MeOptions_47
        {
            get { return _MeOptions_47 != 0; }
            set { _MeOptions_47 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_48", TypeName = "tinyint")]
        public byte _MeOptions_48 { get; set; }

        [NotMapped]
        public bool MeOptions_48
        {
            get { return _MeOptions_48 != 0; }
            set { _MeOptions_48 = (byte)(value ? 1u : 0u); }
        }

        [Column("ME_Options_49", TypeName = "tinyint")]
        public byte _MeOptions_49 { get; set; }

        [NotMapped]
        public bool MeOptions_49
        {
            get { return _MeOptions_49 != 0; }
            set { _MeOptions_49 = (byte)(value ? 1u : 0u); }
        }

        /// <summary>
        /// Option 50 is the last column. MeOptions(int) and its setter overload both stop at 50, so
        /// reaching another column by number would also need a case in each switch.
        /// </summary>
        [Column("ME_Options_50", TypeName = "tinyint")]
        public byte _MeOptions_50 { get; set; }

        [NotMapped]
        public bool MeOptions_50
        {
            get { return _MeOptions_50 != 0; }
            set { _MeOptions_50 = (byte)(value ? 1u : 0u); }
        }

        /// <summary>
        /// Reads an option flag by its 1-based number through the bool properties, so the same
        /// nonzero test applies. For example, index 7 returns true when _MeOptions_7 holds any
        /// value other than 0. Indexes outside 1 to 50 throw IndexOutOfRangeException.
        /// </summary>
        public bool MeOptions(int index)
        {
            switch (index)
            {
                case 1: return MeOptions_1;
                case 2: return MeOptions_2;
                case 3: return MeOptions_3;
                case 4: return MeOptions_4;
                case 5: return MeOptions_5;
                case 6: return MeOptions_6;
                case 7: return MeOptions_7;
                case 8: return MeOptions_8;
                case 9: return MeOptions_9;
                case 10: return MeOptions_10;
                case 11: return MeOptions_11;
                case 12: return MeOptions_12;
                case 13: return MeOptions_13;
                case 14: return MeOptions_14;
                case 15: return MeOptions_15;
                case 16: return MeOptions_16;
                case 17: return MeOptions_17;
                case 18: return MeOptions_18;
                case 19: return MeOptions_19;
                case 20: return MeOptions_20;
                case 21: return MeOptions_21;
                case 22: return MeOptions_22;
                case 23: return MeOptions_23;
                case 24: return MeOptions_24;
                case 25: return MeOptions_25;
                case 26: return MeOptions_26;
                case 27: return MeOptions_27;
                case 28: return MeOptions_28;
                case 29: return MeOptions_29;
                case 30: return MeOptions_30;
                case 31: return MeOptions_31;
                case 32: return MeOptions_32;
                case 33: return MeOptions_33;
                case 34: return MeOptions_34;
                case 35: return MeOptions_35;
                case 36: return MeOptions_36;
                case 37: return MeOptions_37;
                case 38: return MeOptions_38;
                case 39: return MeOptions_39;
                case 40: return MeOptions_40;
                case 41: return MeOptions_41;
                case 42: return MeOptions_42;
                case 43: return MeOptions_43;
                case 44: return MeOptions_44;
                case 45: return MeOptions_45;
                case 46: return MeOptions_46;
                case 47: return MeOptions_47;
                case 48: return MeOptions_48;
                case 49: return MeOptions_49;
                case 50: return MeOptions_50;
                default: throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Sets the numbered option to value and returns the flag's previous bool state, not its
        /// previous raw byte. Example: with _MeOptions_12 at 3, MeOptions(12, false) returns true
        /// and stores 0. An out-of-range index throws before any option changes.
        /// </summary>
        public bool MeOptions(int index, bool value)
        {
            switch (index)
            {
                // Each case reads through the bool property before writing through it, so the
                // value returned is the old state and the stored byte becomes 1 or 0.
                case 1: bool emo1 = MeOptions_1; MeOptions_1 = value; return emo1;
                case 2: bool emo2 = MeOptions_2; MeOptions_2 = value; return emo2;
                case 3: bool emo3 = MeOptions_3; MeOptions_3 = value; return emo3;
                case 4: bool emo4 = MeOptions_4; MeOptions_4 = value; return emo4;
                case 5: bool emo5 = MeOptions_5; MeOptions_5 = value; return emo5;
                case 6: bool emo6 = MeOptions_6; MeOptions_6 = value; return emo6;
                case 7: bool emo7 = MeOptions_7; MeOptions_7 = value; return emo7;
                case 8: bool emo8 = MeOptions_8; MeOptions_8 = value; return emo8;
                case 9: bool emo9 = MeOptions_9; MeOptions_9 = value; return emo9;
                case 10: bool emo10 = MeOptions_10; MeOptions_10 = value; return emo10;
                case 11: bool emo11 = MeOptions_11; MeOptions_11 = value; return emo11;
                case 12: bool emo12 = MeOptions_12; MeOptions_12 = value; return emo12;
                case 13: bool emo13 = MeOptions_13; MeOptions_13 = value; return emo13;
                case 14: bool emo14 = MeOptions_14; MeOptions_14 = value; return emo14;
                case 15: bool emo15 = MeOptions_15; MeOptions_15 = value; return emo15;
                case 16: bool emo16 = MeOptions_16; MeOptions_16 = value; return emo16;
                case 17: bool emo17 = MeOptions_17; MeOptions_17 = value; return emo17;
                case 18: bool emo18 = MeOptions_18; MeOptions_18 = value; return emo18;
                case 19: bool emo19 = MeOptions_19; MeOptions_19 = value; return emo19;
                case 20: bool emo20 = MeOptions_20; MeOptions_20 = value; return emo20;
                case 21: bool emo21 = MeOptions_21; MeOptions_21 = value; return emo21;
                case 22: bool emo22 = MeOptions_22; MeOptions_22 = value; return emo22;
                case 23: bool emo23 = MeOptions_23; MeOptions_23 = value; return emo23;
                case 24: bool emo24 = MeOptions_24; MeOptions_24 = value; return emo24;
                case 25: bool emo25 = MeOptions_25; MeOptions_25 = value; return emo25;
                case 26: bool emo26 = MeOptions_26; MeOptions_26 = value; return emo26;
                case 27: bool emo27 = MeOptions_27; MeOptions_27 = value; return emo27;
                case 28: bool emo28 = MeOptions_28; MeOptions_28 = value; return emo28;
                case 29: bool emo29 = MeOptions_29; MeOptions_29 = value; return emo29;
                case 30: bool emo30 = MeOptions_30; MeOptions_30 = value; return emo30;
                case 31: bool emo31 = MeOptions_31; MeOptions_31 = value; return emo31;
                case 32: bool emo32 = MeOptions_32; MeOptions_32 = value; return emo32;
                case 33: bool emo33 = MeOptions_33; MeOptions_33 = value; return emo33;
                case 34: bool emo34 = MeOptions_34; MeOptions_34 = value; return emo34;
                case 35: bool emo35 = MeOptions_35; MeOptions_35 = value; return emo35;
                case 36: bool emo36 = MeOptions_36; MeOptions_36 = value; return emo36;
                case 37: bool emo37 = MeOptions_37; MeOptions_37 = value; return emo37;
                case 38: bool emo38 = MeOptions_38; MeOptions_38 = value; return emo38;
                case 39: bool emo39 = MeOptions_39; MeOptions_39 = value; return emo39;
                case 40: bool emo40 = MeOptions_40; MeOptions_40 = value; return emo40;
                case 41: bool emo41 = MeOptions_41; MeOptions_41 = value; return emo41;
                case 42: bool emo42 = MeOptions_42; MeOptions_42 = value; return emo42;
                case 43: bool emo43 = MeOptions_43; MeOptions_43 = value; return emo43;
                case 44: bool emo44 = MeOptions_44; MeOptions_44 = value; return emo44;
                case 45: bool emo45 = MeOptions_45; MeOptions_45 = value; return emo45;
                case 46: bool emo46 = MeOptions_46; MeOptions_46 = value; return emo46;
                case 47: bool emo47 = MeOptions_47; MeOptions_47 = value; return emo47;
                case 48: bool emo48 = MeOptions_48; MeOptions_48 = value; return emo48;
                case 49: bool emo49 = MeOptions_49; MeOptions_49 = value; return emo49;
                case 50: bool emo50 = MeOptions_50; MeOptions_50 = value; return emo50;
                default: throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Both paths are char columns of up to 255 characters, so their raw values can carry
        /// trailing padding. PdfBaseFolder returns a trimmed MePdfPath.
        /// </summary>
        [Column("MEPDFPath", TypeName = "char")]
        [MaxLength(255)]
        public string MePdfPath { get; set; }
        /// <summary>
        /// The class offers no trimmed counterpart for this path, so callers that read MeStubPath
        /// directly see any padding spaces.
        /// </summary>
        [Column("MESTUBPATH", TypeName = "char")]
        [MaxLength(255)]
        public string MeStubPath { get; set; }

        /// <summary>
        /// The database assigns DEX_ROW_ID. Marking it Identity makes Entity Framework leave it out
        /// of inserts and read the generated value back, and the private setter keeps other code
        /// from assigning it.
        /// </summary>
        [Column("DEX_ROW_ID", TypeName = "int")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int DexRowID { get; private set; }

        /// <summary>
        /// The PDF archive folder, with the char column's padding trimmed. Null when the path is
        /// null.
        /// </summary>
        [NotMapped]
        public string PdfBaseFolder
        {
            // The null-conditional operator yields null instead of throwing when the path is null.
            // Trim removes whitespace at both ends, not only the padding at the end; for example,
            // "Archive   " becomes "Archive".
            get { return MePdfPath?.Trim(); }
        }

        /// <summary>
        /// This property is read-only; turning check auditing on or off goes through MeOptions_1 or
        /// MeOptions(1, value).
        /// </summary>
        [NotMapped]
        public bool EnableCheckAudit
        {
            // Goes through MeOptions(int) with the constant, so it is true for any nonzero byte in
            // ME_Options_1. Changing the constant moves the flag to another option column, and the
            // new value must stay within 1 to 50 or every read throws.
            get { return MeOptions(EnableCheckAuditOption); }
        }

        /// <summary>
        /// Reads the settings row of one company from the system database, over a connection
        /// already switched to it, and disposes the connection. SY01500 gives the CMPANYID of the
        /// company database. Returns null when no row exists.
        /// </summary>
        public static MeGlobalSetup Get(SqlConnection connection, string companyDatabaseName)
        {
            // The using block disposes the SystemModel when the method returns, including on the
            // null return and when a query throws. Both queries below run through this one
            // instance.
            using (var systemModel = new SystemModel(connection))
            {
                // INTERID is matched through a parameter, so the database name is sent as a value
                // and not pasted into the SQL text. The query runs only when FirstOrDefault
                // enumerates it. Casting each id to short? first makes an empty result come back
                // as null; on plain short it would be 0, which could not be told apart from a real
                // company id 0. With no ORDER BY, if several rows share the INTERID, the id
                // returned is whichever row the server lists first.
                short? companyId = systemModel.Database
                    .SqlQuery<short>("SELECT CMPANYID FROM SY01500 WHERE INTERID = @InterId", new SqlParameter("InterId", companyDatabaseName))
                    .Select(id => (short?)id)
                    .FirstOrDefault();
                // Find checks the context's tracked entities before querying ME240470, and returns
                // null when no row has that CompanyId. So Get returns null both when the database
                // name is unknown and when the company has no settings row. The context is
                // disposed on return, so edits to the returned entity are saved only after
                // attaching it to another context.
                return companyId == null ? null : systemModel.MeGlobalSetup.Find(companyId.Value);
            }
        }
    }
}
