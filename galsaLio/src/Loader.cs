/*
 * Loads the embedded category and detail data and the per-project files category.bin and
 * config.bin into DataTables and ArrayLists, writes those two files back, and fills form controls
 * from them. Each file and resource is a sequence of fixed-order records read with BinaryReader,
 * so field order and types must match between SaveCustomCategory and the category.bin readers, and
 * between SaveConfig and the config.bin readers. The four tables are fields whose schemas are
 * built once in the constructor; each load clears and refills its table and returns that same
 * instance, so an earlier result is overwritten by the next load. SetDefaultViewDetails expects a
 * table already filtered by LoadTableDetailsByID, and SetNewViewDetails expects config.bin to
 * exist, as written by SaveConfig.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Data;
using System.IO;

namespace galsaLio
{
    /// <summary>
    /// Every file path is built from Config.projectDirectory plus a backslash and a fixed file
    /// name, so all reads and writes go to that one directory.
    /// </summary>
    public class Loader
    {
        /// <summary>
        /// Only set to false (in SetDefaultViewCustomDetails when category.bin is absent); nothing
        /// in this class sets it to true.
        /// </summary>
        public bool IsCustomFileExist = false;
        /// <summary>
        /// Row count from the last LoadTableCategories call; reset to 0 at the start of each call.
        /// </summary>
        public int CountTableCategories = 0;
        /// <summary>
        /// Shared by LoadTableDetails and LoadTableDetailsByID, so it holds either the full detail
        /// count or the number of matches for one ID, depending on which ran last.
        /// </summary>
        public int CountTableDetails = 0;

        private DataTable TableCategories;
        /// <summary>
        /// Reused by LoadTableDetails, LoadTableDetailsByID and SetNewViewDetails; each of them
        /// clears its rows, so they overwrite one another's results.
        /// </summary>
        private DataTable TableDetails;
        private DataTable TableCustomCategories;
        /// <summary>
        /// Holds the rows from loadCustomCategories; its columns are the same as
        /// TableCustomCategories.
        /// </summary>
        private DataTable TableCurrentCategories;

        /// <summary>
        /// Builds the column schemas before any load method runs; every load calls NewRow and
        /// indexes these columns by name.
        /// </summary>
        public Loader()
        {
            InitTableCategories();
            InitTableDetails();
            InitTableCustomCategories();
            InitTableCurrentCategories();
        }

        /// <summary>
        /// Columns follow the category.bin record layout: Int32 Code, String Name, Int32
        /// CountDetails, String Details, Double Factor.
        /// </summary>
        private void InitTableCurrentCategories()
        {
            TableCurrentCategories = new DataTable("CustomCategories");
            DataColumn columnCode = new DataColumn("Code", Type.GetType("System.Int32"));
            DataColumn columnName = new DataColumn("Name", Type.GetType("System.String"));
            DataColumn columnCountDetails = new DataColumn("CountDetails", Type.GetType("System.Int32"));
            DataColumn columnDetails = new DataColumn("Details", Type.GetType("System.String"));
            DataColumn columnFactor = new DataColumn("Factor", Type.GetType("System.Double"));

            TableCurrentCategories.Columns.Add(columnCode);
            TableCurrentCategories.Columns.Add(columnName);
            TableCurrentCategories.Columns.Add(columnCountDetails);
            TableCurrentCategories.Columns.Add(columnDetails);
            TableCurrentCategories.Columns.Add(columnFactor);
        }

        /// <summary>
        /// Same schema as TableCurrentCategories; filled only by SetDefaultViewCustomDetails with
        /// the records for one name.
        /// </summary>
        private void InitTableCustomCategories()
        {
            TableCustomCategories = new DataTable("CustomCategories");
            DataColumn columnCode = new DataColumn("Code", Type.GetType("System.Int32"));
            DataColumn columnName = new DataColumn("Name", Type.GetType("System.String"));
            DataColumn columnCountDetails = new DataColumn("CountDetails", Type.GetType("System.Int32"));
            DataColumn columnDetails = new DataColumn("Details", Type.GetType("System.String"));
            DataColumn columnFactor = new DataColumn("Factor", Type.GetType("System.Double"));

            TableCustomCategories.Columns.Add(columnCode);
            TableCustomCategories.Columns.Add(columnName);
            TableCustomCategories.Columns.Add(columnCountDetails);
            TableCustomCategories.Columns.Add(columnDetails);
            TableCustomCategories.Columns.Add(columnFactor);
        }

        private void InitTableCategories()
        {
            TableCategories = new DataTable("Categories");

            DataColumn columnID = new DataColumn("ID", Type.GetType("System.Int32"));
            DataColumn columnName = new DataColumn("Name", Type.GetType("System.String"));
            TableCategories.Columns.Add(columnID);
            TableCategories.Columns.Add(columnName);
        }

        /// <summary>
        /// Code is a String here, unlike the Int32 Code of the custom category tables; the column
        /// order follows the Details.bin record layout.
        /// </summary>
        private void InitTableDetails()
        {
            TableDetails = new DataTable("Details");

            DataColumn columnID = new DataColumn("ID", Type.GetType("System.Int32"));
            DataColumn columnCode = new DataColumn("Code", Type.GetType("System.String"));
            DataColumn columnName = new DataColumn("Name", Type.GetType("System.String"));
            DataColumn columnFactor = new DataColumn("Factor", Type.GetType("System.Double"));
            DataColumn columnBasic = new DataColumn("Basic", Type.GetType("System.Boolean"));
            TableDetails.Columns.Add(columnID);
            TableDetails.Columns.Add(columnCode);
            TableDetails.Columns.Add(columnName);
            TableDetails.Columns.Add(columnFactor);
            TableDetails.Columns.Add(columnBasic);
        }

        /// <summary>
        /// Reads category.bin record by record, appending each Name to arrCustomTableName and each
        /// record object to arrCustomDetailFactor, and returns TableCurrentCategories.
        /// </summary>
        public DataTable loadCustomCategories(ArrayList arrCustomTableName, ArrayList arrCustomDetailFactor)
        {
            CustomCategory CustomCategory = new CustomCategory();

            if (File.Exists(Config.projectDirectory + "\\category.bin"))
            {
                FileStream fs = new FileStream(Config.projectDirectory + "\\category.bin", FileMode.Open, FileAccess.Read);
                // Cleared before the length check, so an empty file yields an empty table, while a
                // missing file skips this and leaves the rows from the previous call.
                TableCurrentCategories.Rows.Clear();
                if (fs.Length > 0)
                {
                    BinaryReader bin = new BinaryReader(fs);
                    int i = 0;
                    do
                    {
                        // A new row is built for every record, but only some of them are added to
                        // the table, according to the counter below.
                        DataRow RowCategory = TableCurrentCategories.NewRow();
                        CustomCategory.Code = bin.ReadInt32();
                        CustomCategory.Name = bin.ReadString();
                        CustomCategory.CountDetails = bin.ReadInt32();
                        CustomCategory.Detail = bin.ReadString();
                        CustomCategory.Factor = bin.ReadDouble();

                        // Save the TableName and TableFactor CUstomCategories
                        arrCustomTableName.Add(CustomCategory.Name);
                        arrCustomDetailFactor.Add(CustomCategory);

                        RowCategory["Code"] = CustomCategory.Code;
                        RowCategory["Name"] = CustomCategory.Name;
                        RowCategory["CountDetails"] = CustomCategory.CountDetails;
                        RowCategory["Details"] = CustomCategory.Detail;
                        RowCategory["Factor"] = CustomCategory.Factor;
                        // i counts records since the last added row; when it equals the current
                        // record's CountDetails, that record's row is added and i resets. Example:
                        // three records each with CountDetails 3 add only the third one's row;
                        // with CountDetails 1, every record's row is added.
                        i++;
                        if (i == CustomCategory.CountDetails)
                        {
                            i = 0;
                            TableCurrentCategories.Rows.Add(RowCategory);
                        }
                    }
                    while (bin.BaseStream.Position != bin.BaseStream.Length);
                    bin.Close();
                }
                fs.Close();
            }
            return TableCurrentCategories;

        }

        /// <summary>
        /// Reads the embedded Categories.bin resource as (Int32 ID, String Name) records into
        /// TableCategories, and also appends each name to arr in file order, so arr index n matches
        /// table row n for the names added here.
        /// </summary>
        public DataTable LoadTableCategories(ArrayList arr)
        {
            // The name must match the assembly's manifest resource name exactly;
            // GetManifestResourceStream returns null for an unknown name.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("galsaLio.Data.Categories.bin");
            BinaryReader recH = new BinaryReader(stream);

            TableCategoriesRecord Categories = new TableCategoriesRecord();
            CountTableCategories = 0;
            TableCategories.Rows.Clear();
            // A do-while loop reads at least one record, so the resource is expected to hold at
            // least one complete record.
            do
            {
                DataRow RowCategory = TableCategories.NewRow();
                Categories.ID = recH.ReadInt32();
                Categories.Name = recH.ReadString();

                RowCategory["ID"] = Categories.ID;
                RowCategory["Name"] = Categories.Name;
                arr.Add(Categories.Name);
                TableCategories.Rows.Add(RowCategory);
                CountTableCategories++;

            } while (recH.BaseStream.Position != recH.BaseStream.Length);

            recH.Close();
            stream.Close();
            return TableCategories;
        }

        /// <summary>
        /// Loads every record of the embedded Details.bin resource (Int32 ID, String Code, String
        /// Name, Double Factor, Boolean Basic) into TableDetails.
        /// </summary>
        public DataTable LoadTableDetails()
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("galsaLio.Data.Details.bin");
            BinaryReader recD = new BinaryReader(stream);

            TableDetailsRecord Details = new TableDetailsRecord();
            CountTableDetails = 0;
            TableDetails.Rows.Clear();
            do
            {
                DataRow RowDetails = TableDetails.NewRow();
                Details.ID = recD.ReadInt32();
                Details.Code = recD.ReadString();
                Details.Name = recD.ReadString();
                Details.Factor = recD.ReadDouble();
                Details.Basic = recD.ReadBoolean();

                RowDetails["ID"] = Details.ID;
                RowDetails["Code"] = Details.Code;
                RowDetails["Name"] = Details.Name;
                RowDetails["Factor"] = Details.Factor;
                RowDetails["Basic"] = Details.Basic;
                TableDetails.Rows.Add(RowDetails);
                CountTableDetails++;

            } while (recD.BaseStream.Position != recD.BaseStream.Length);

            recD.Close();
            stream.Close();
            return TableDetails;
        }

        /// <summary>
        /// Scans all of Details.bin and keeps only records whose ID equals the argument; every
        /// record is still read in full, which keeps the reader aligned on record boundaries.
        /// </summary>
        public DataTable LoadTableDetailsByID(int ID)
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("galsaLio.Data.Details.bin");
            BinaryReader recD = new BinaryReader(stream);

            TableDetailsRecord Details = new TableDetailsRecord();
            // After the loop this is the number of matching records, e.g. 4 if four records carry
            // the requested ID, or 0 if none do, leaving TableDetails empty.
            CountTableDetails = 0;
            TableDetails.Rows.Clear();
            do
            {
                DataRow RowDetails = TableDetails.NewRow();
                Details.ID = recD.ReadInt32();
                Details.Code = recD.ReadString();
                Details.Name = recD.ReadString();
                Details.Factor = recD.ReadDouble();
                Details.Basic = recD.ReadBoolean();
                if (Details.ID == ID)
                {
                    RowDetails["ID"] = Details.ID;
                    RowDetails["Code"] = Details.Code;
                    RowDetails["Name"] = Details.Name;
                    RowDetails["Factor"] = Details.Factor;
                    RowDetails["Basic"] = Details.Basic;
                    TableDetails.Rows.Add(RowDetails);
                    CountTableDetails++;
                }
            } while (recD.BaseStream.Position != recD.BaseStream.Length);

            recD.Close();
            stream.Close();
            return TableDetails;
        }

        /// <summary>
        /// Removes config.bin if present; readFile then adds nothing until SaveConfig writes it
        /// again.
        /// </summary>
        public void deleteConfigFile()
        {
            if (File.Exists(Config.projectDirectory + "\\config.bin"))
                File.Delete(Config.projectDirectory + "\\config.bin");
        }

        public void deleteCategoryFile()
        {
            if (File.Exists(Config.projectDirectory + "\\category.bin"))
                File.Delete(Config.projectDirectory + "\\category.bin");
        }

        /// <summary>
        /// Overwrites category.bin with one record per list element, in the same field order the
        /// readers use; an empty list leaves any existing file untouched.
        /// </summary>
        public void SaveCustomCategory(ArrayList arrCustomCategory)
        {
            if (arrCustomCategory.Count != 0)
            {
                FileStream fs = new FileStream(Config.projectDirectory + "\\category.bin", FileMode.Create, FileAccess.Write);
                BinaryWriter bin = new BinaryWriter(fs);
                for (int i = 0; i < arrCustomCategory.Count; i++)
                {
                    // Each element is cast to CustomCategory, so an element of any other type
                    // throws before the file is closed.
                    bin.Write(((CustomCategory)arrCustomCategory[i]).Code);
                    bin.Write(((CustomCategory)arrCustomCategory[i]).Name);
                    bin.Write(((CustomCategory)arrCustomCategory[i]).CountDetails);
                    bin.Write(((CustomCategory)arrCustomCategory[i]).Detail);
                    bin.Write(((CustomCategory)arrCustomCategory[i]).Factor);
                }

                bin.Flush();
                bin.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// FileMode.Create truncates config.bin even when the list is empty, leaving a zero-length
        /// file that readFile treats as having no data.
        /// </summary>
        public void SaveConfig(ArrayList arrTableDetails)
        {
            FileStream fs = new FileStream(Config.projectDirectory + "\\config.bin", FileMode.Create, FileAccess.Write);
            BinaryWriter bin = new BinaryWriter(fs);
            for (int i = 0; i < arrTableDetails.Count; i++)
            {
                // Each record is an Int32 ID followed by a length-prefixed String Code, the layout
                // read back by readFile and SetNewViewDetails.
                bin.Write(((CustomDetails)arrTableDetails[i]).ID);
                bin.Write(((CustomDetails)arrTableDetails[i]).Code);
            }

            bin.Flush();
            bin.Close();
            fs.Close();
        }

        /// <summary>
        /// Pairs control i with row i of TableDetailsByID, so the table must have at least as many
        /// rows as there are controls and every control must be a CustomLabelTextBox.
        /// </summary>
        public void SetDefaultViewDetails(int ID, DataTable TableDetailsByID, System.Windows.Forms.Control.ControlCollection controls)
        {
            // Default input Code to all LabelTextBoxs
            for (int i = 0; i < controls.Count; i++)
                ((CustomLabelTextBox)controls[i]).SetInfo(ID, TableDetailsByID.Rows[i]["Code"].ToString());
        }

        /// <summary>
        /// Reads all of category.bin, keeps the records whose Name equals the argument in
        /// TableCustomCategories, then gives the first CountDetails controls their Details strings
        /// in file order.
        /// </summary>
        public void SetDefaultViewCustomDetails(string Name, System.Windows.Forms.Control.ControlCollection controls)
        {
            CustomCategory CustomCategory = new CustomCategory();
            if (File.Exists(Config.projectDirectory + "\\category.bin"))
            {
                FileStream fs = new FileStream(Config.projectDirectory + "\\category.bin", FileMode.Open, FileAccess.Read);

                BinaryReader bin = new BinaryReader(fs);
                int CountDetails = 0;

                TableCustomCategories.Rows.Clear();
                do
                {
                    DataRow RowDetails = TableCustomCategories.NewRow();
                    CustomCategory.Code = bin.ReadInt32();
                    CustomCategory.Name = bin.ReadString();
                    CustomCategory.CountDetails = bin.ReadInt32();
                    CustomCategory.Detail = bin.ReadString();
                    CustomCategory.Factor = bin.ReadDouble();

                    // The comparison is an exact, case-sensitive string match; CountDetails here
                    // counts matching records, not the stored CountDetails field.
                    if (CustomCategory.Name == Name)
                    {
                        RowDetails["Code"] = CustomCategory.Code;
                        RowDetails["Name"] = CustomCategory.Name;
                        RowDetails["CountDetails"] = CustomCategory.CountDetails;
                        RowDetails["Details"] = CustomCategory.Detail;
                        RowDetails["Factor"] = CustomCategory.Factor;
                        CountDetails++;
                        TableCustomCategories.Rows.Add(RowDetails);
                    }
                }
                while (bin.BaseStream.Position != bin.BaseStream.Length);

                // Default input Code to all LabelTextBoxs
                for (int i = 0; i < CountDetails; i++)
                    ((CustomLabelTextBox)controls[i]).SetCustomInfo(Name, (string)TableCustomCategories.Rows[i]["Details"]);

                bin.Close();
                fs.Close();

            }
            else
                IsCustomFileExist = false;
        }

        /// <summary>
        /// Opens config.bin unconditionally, keeps the records with the given ID in TableDetails
        /// (only ID and Code are set; Name, Factor and Basic stay empty), then assigns their codes
        /// to the first controls in order.
        /// </summary>
        public void SetNewViewDetails(int ID, System.Collections.ArrayList arrTableDetails, System.Windows.Forms.Control.ControlCollection controls)
        {
            FileStream fs = new FileStream(Config.projectDirectory + "\\config.bin", FileMode.Open, FileAccess.Read);

            BinaryReader bin = new BinaryReader(fs);
            int CountDetails = 0;

            TableDetails.Rows.Clear();

            CustomDetails CustomDetails = new CustomDetails();
            do
            {
                DataRow RowDetails = TableDetails.NewRow();
                CustomDetails.ID = bin.ReadInt32();
                CustomDetails.Code = bin.ReadString();

                if (CustomDetails.ID == ID)
                {
                    RowDetails["ID"] = CustomDetails.ID;
                    RowDetails["Code"] = CustomDetails.Code;
                    CountDetails++;
                    TableDetails.Rows.Add(RowDetails);
                }

            }
            while (bin.BaseStream.Position != bin.BaseStream.Length);

            // Default input Code to all LabelTextBoxs
            for (int i = 0; i < CountDetails; i++)
                // metodo personalizado
                ((CustomLabelTextBox)controls[i]).SetInfo(ID, TableDetails.Rows[i]["Code"].ToString());

            bin.Close();
            fs.Close();

        }

        /// <summary>
        /// Appends every category.bin record to arrCustomList and returns the list's total count,
        /// which includes items already present: a list holding 2 items plus a file of 3 records
        /// returns 5.
        /// </summary>
        public int readCustomFile(System.Collections.ArrayList arrCustomList)
        {
            if (File.Exists(Config.projectDirectory + "\\category.bin"))
            {
                FileStream fs = new FileStream(Config.projectDirectory + "\\category.bin", FileMode.Open, FileAccess.Read);
                // A zero-length file is closed and reported as 0 without reading, since the
                // do-while below would otherwise try to read a record that is not there.
                if (fs.Length > 0)
                {
                    BinaryReader bin = new BinaryReader(fs);

                    CustomCategory ClassCustomCategory = new CustomCategory();
                    do
                    {
                        ClassCustomCategory.Code = bin.ReadInt32();
                        ClassCustomCategory.Name = bin.ReadString();
                        ClassCustomCategory.CountDetails = bin.ReadInt32();
                        ClassCustomCategory.Detail = bin.ReadString();
                        ClassCustomCategory.Factor = bin.ReadDouble();

                        arrCustomList.Add(ClassCustomCategory);

                    }
                    while (bin.BaseStream.Position != bin.BaseStream.Length);
                    bin.Close();
                    fs.Close();

                    return arrCustomList.Count;
                }
                else
                {
                    fs.Close();
                    return 0;
                }

            }
            else
                return 0;
        }

        /// <summary>
        /// Appends each (ID, Code) record of config.bin to arrList; a missing or empty file adds
        /// nothing, and there is no return value, so callers check arrList.Count.
        /// </summary>
        public void readFile(System.Collections.ArrayList arrList)
        {

            // Verifiy if File Exist
            if (File.Exists(Config.projectDirectory + "\\config.bin"))
            {
                // open file config
                FileStream fs = new FileStream(Config.projectDirectory + "\\config.bin", FileMode.Open, FileAccess.Read);

                // Check if exists Data
                if (fs.Length > 0)
                {
                    BinaryReader bin = new BinaryReader(fs);

                    CustomDetails CustomDetails = new CustomDetails();
                    // The same do-while pattern as the other readers: one full record per pass,
                    // stopping when the position reaches the file length.
                    do
                    {
                        CustomDetails.ID = bin.ReadInt32();
                        CustomDetails.Code = bin.ReadString();
                        arrList.Add(CustomDetails);
                    }
                    while (bin.BaseStream.Position != bin.BaseStream.Length);
                }
                fs.Close();
            }
        }
    }
}
