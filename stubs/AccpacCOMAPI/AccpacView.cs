// Stand-in for the views of Sage 300's COM API (AccpacCOMAPI): the currency views CS0003 to CS0006
// over the tables of the company file, and CS0120, the query view, which runs the SELECT statements
// that the program sends. Only the members that the program calls are here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace AccpacCOMAPI
{
    public enum tagFieldTypeEnum
    {
        aviString = 1,
        aviDate = 3,
        aviBCD = 6,
        aviInteger = 7
    }

    internal class FieldDefinition
    {
        public FieldDefinition(int id, string name, string description, tagFieldTypeEnum type,
            int precision = 0, params string[] presentation)
        {
            ID = id;
            Name = name;
            Description = description;
            Type = type;
            Precision = precision;
            Presentation = presentation;
        }

        public int ID { get; }
        public string Name { get; }
        public string Description { get; }
        public tagFieldTypeEnum Type { get; }
        public int Precision { get; }
        public string[] Presentation { get; }

        public object Default => Type == tagFieldTypeEnum.aviString ? string.Empty
            : Type == tagFieldTypeEnum.aviDate ? DateTime.MinValue
            : Type == tagFieldTypeEnum.aviBCD ? (object)0M
            : Presentation.Length > 0 ? 1 : 0;

        public object Convert(object value)
        {
            switch (Type)
            {
                case tagFieldTypeEnum.aviString:
                    return System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
                case tagFieldTypeEnum.aviDate:
                    return value is string s
                        ? DateTime.ParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture)
                        : System.Convert.ToDateTime(value, CultureInfo.InvariantCulture).Date;
                case tagFieldTypeEnum.aviBCD:
                    return decimal.Round(System.Convert.ToDecimal(value, CultureInfo.InvariantCulture), Precision);
                default:
                    return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The text stored in the company file: dates as yyyyMMdd, numbers in the invariant culture.
        /// </summary>
        public string Store(object value)
        {
            return value is DateTime d
                ? d.ToString("yyyyMMdd", CultureInfo.InvariantCulture)
                : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    internal class ViewDefinition
    {
        public string Table { get; private set; }
        public string[] CompositeNames { get; private set; }
        public FieldDefinition[] Fields { get; private set; }
        public int[] Key { get; private set; }

        public static readonly Dictionary<string, ViewDefinition> All = new Dictionary<string, ViewDefinition>
        {
            {
                "CS0003", new ViewDefinition
                {
                    Table = "CSCCD", CompositeNames = new string[0], Key = new[] {1},
                    Fields = new[]
                    {
                        new FieldDefinition(1, "CURID", "Currency Code", tagFieldTypeEnum.aviString),
                        new FieldDefinition(2, "CURNAME", "Description", tagFieldTypeEnum.aviString)
                    }
                }
            },
            {
                "CS0004", new ViewDefinition
                {
                    Table = "CSCRT", CompositeNames = new string[0], Key = new[] {1},
                    Fields = new[]
                    {
                        new FieldDefinition(1, "RATETYPE", "Rate Type", tagFieldTypeEnum.aviString),
                        new FieldDefinition(2, "RTDESC", "Description", tagFieldTypeEnum.aviString)
                    }
                }
            },
            {
                "CS0005", new ViewDefinition
                {
                    Table = "CSCRH", CompositeNames = new[] {"CS0006"}, Key = new[] {1, 2},
                    Fields = new[]
                    {
                        new FieldDefinition(1, "HOMECUR", "Home Currency", tagFieldTypeEnum.aviString),
                        new FieldDefinition(2, "RATETYPE", "Rate Type", tagFieldTypeEnum.aviString),
                        new FieldDefinition(3, "TABLEDESC", "Description", tagFieldTypeEnum.aviString),
                        new FieldDefinition(4, "DATEMATCH", "Date Matching", tagFieldTypeEnum.aviInteger, 0,
                            "Exact Date", "Next Date", "Previous Date"),
                        new FieldDefinition(5, "RATEOPER", "Rate Operation", tagFieldTypeEnum.aviInteger, 0,
                            "Multiply", "Divide"),
                        new FieldDefinition(6, "RATESRCE", "Source of Rates", tagFieldTypeEnum.aviString),
                        new FieldDefinition(30, "PROPAGATE", "Propagate Changes", tagFieldTypeEnum.aviInteger)
                    }
                }
            },
            {
                "CS0006", new ViewDefinition
                {
                    Table = "CSCRD", CompositeNames = new[] {"CS0005"}, Key = new[] {1, 2, 3, 4},
                    Fields = new[]
                    {
                        new FieldDefinition(1, "HOMECUR", "Home Currency", tagFieldTypeEnum.aviString),
                        new FieldDefinition(2, "RATETYPE", "Rate Type", tagFieldTypeEnum.aviString),
                        new FieldDefinition(3, "SOURCECUR", "Source Currency", tagFieldTypeEnum.aviString),
                        new FieldDefinition(4, "RATEDATE", "Rate Date", tagFieldTypeEnum.aviDate),
                        new FieldDefinition(5, "RATE", "Rate", tagFieldTypeEnum.aviBCD, 7),
                        new FieldDefinition(6, "SPREAD", "Spread", tagFieldTypeEnum.aviBCD, 7)
                    }
                }
            }
        };
    }

    public class AccpacPresentationStrings
    {
        private readonly AccpacViewField _field;

        internal AccpacPresentationStrings(AccpacViewField field)
        {
            _field = field;
        }

        /// <summary>
        /// The text shown for the field's current value, for a field that has a list of values.
        /// </summary>
        public object FieldString
        {
            get
            {
                var list = _field.Definition.Presentation;
                var index = System.Convert.ToInt32(_field.Value) - 1;
                return index >= 0 && index < list.Length ? list[index] : string.Empty;
            }
        }
    }

    public class AccpacViewField
    {
        internal AccpacViewField(FieldDefinition definition)
        {
            Definition = definition;
            Value = definition.Default;
        }

        internal FieldDefinition Definition { get; }
        public object Value { get; internal set; }
        public object Description => Definition.Description;
        public int Precision => Definition.Precision;
        public tagFieldTypeEnum Type => Definition.Type;
        public AccpacPresentationStrings PresentationStrings => new AccpacPresentationStrings(this);

        public void SetValue(object value, bool verify)
        {
            var converted = Definition.Convert(value);
            if (verify && Definition.Presentation.Length > 0 &&
                ((int)converted < 1 || (int)converted > Definition.Presentation.Length))
                throw new ArgumentOutOfRangeException(Definition.Name, converted, "Value is not in the list.");
            Value = converted;
        }
    }

    public class AccpacViewFields
    {
        private readonly List<AccpacViewField> _fields;

        internal AccpacViewFields(List<AccpacViewField> fields)
        {
            _fields = fields;
        }

        public AccpacViewField get_FieldByID(int id)
        {
            return _fields.FirstOrDefault(f => f.Definition.ID == id)
                   ?? throw new ArgumentOutOfRangeException(nameof(id), id, "The view has no such field.");
        }
    }

    public class AccpacViewKey
    {
        private readonly AccpacViewField[] _fields;

        internal AccpacViewKey(AccpacViewField[] fields)
        {
            _fields = fields;
        }

        public int FieldCount => _fields.Length;
        public AccpacViewField this[int index] => _fields[index];
    }

    public class AccpacViewKeys
    {
        private readonly AccpacView _view;

        internal AccpacViewKeys(AccpacView view)
        {
            _view = view;
        }

        public AccpacViewKey this[int index]
        {
            get
            {
                // This stub has only key 0 and throws for any other index, whereas real Sage 300
                // views can define several keys.
                if (index != 0)
                    throw new ArgumentOutOfRangeException(nameof(index), index, "The view has one key.");
                return new AccpacViewKey(_view.KeyFields.ToArray());
            }
        }
    }

    public class AccpacViewCompositeNames
    {
        private readonly string[] _names;

        internal AccpacViewCompositeNames(string[] names)
        {
            _names = names;
        }

        public int Count => _names.Length;
        public string Item(int index) => _names[index];
    }

    public class AccpacView
    {
        internal const string QueryViewID = "CS0120";

        private readonly AccpacDBLink _link;
        private readonly ViewDefinition _definition;
        private List<AccpacViewField> _fields;
        private AccpacView _header;
        private AccpacView _detail;
        private List<string[]> _browse;
        private int _cursor;

        /// <summary>
        /// Detail rows inserted through a header's composed detail view wait here until the header
        /// is inserted or updated.
        /// </summary>
        private readonly List<XElement> _pending = new List<XElement>();

        internal AccpacView(AccpacDBLink link, string viewID)
        {
            _link = link;
            ViewID = viewID;
            if (viewID != QueryViewID)
            {
                _definition = ViewDefinition.All[viewID];
                _fields = _definition.Fields.Select(f => new AccpacViewField(f)).ToList();
            }
            else
            {
                _fields = new List<AccpacViewField>();
            }
        }

        public string ViewID { get; }
        public AccpacSession Session => _link.Session;
        public AccpacViewFields Fields => new AccpacViewFields(_fields);
        public AccpacViewKeys Keys => new AccpacViewKeys(this);

        public AccpacViewCompositeNames CompositeNames =>
            new AccpacViewCompositeNames(_definition?.CompositeNames ?? new string[0]);

        internal IEnumerable<AccpacViewField> KeyFields => _definition.Key.Select(id => Fields.get_FieldByID(id));

        private XElement Database => Session.Database?.Root ?? throw Session.Errors.Raise("The session is closed.");

        public bool UnpostedRevisions => (_header ?? this)._pending.Count > 0;

        /// <summary>
        /// Takes one view for each composite name, in the same order; the header and its detail
        /// view are composed with each other.
        /// </summary>
        public void Compose(ref object views)
        {
            foreach (var view in ((object[])views).OfType<AccpacView>())
            {
                if (view.ViewID == "CS0006" && ViewID == "CS0005") _detail = view;
                if (view.ViewID == "CS0005" && ViewID == "CS0006") _header = view;
            }
        }

        private bool KeyMatches(XElement row)
        {
            return KeyFields.All(f => (string)row.Attribute(f.Definition.Name) == f.Definition.Store(f.Value));
        }

        private IEnumerable<XElement> Rows => Database.Elements(_definition.Table);

        /// <summary>
        /// The stored record, or for a detail view also the pending one, that has the key fields' key.
        /// </summary>
        private XElement Find()
        {
            var pending = _header != null ? _header._pending : new List<XElement>();
            return Rows.Concat(pending).FirstOrDefault(KeyMatches);
        }

        private void Load(XElement row)
        {
            foreach (var field in _fields)
            {
                var stored = row.Attribute(field.Definition.Name);
                field.Value = stored == null ? field.Definition.Default : field.Definition.Convert(stored.Value);
            }
        }

        private XElement Row()
        {
            return new XElement(_definition.Table,
                _fields.Select(f => new XAttribute(f.Definition.Name, f.Definition.Store(f.Value))));
        }

        /// <summary>
        /// Finds the record whose key the key fields hold; when there is none the fields are kept.
        /// </summary>
        public bool Read()
        {
            var row = Find();
            if (row == null) return false;
            Load(row);
            return true;
        }

        /// <summary>
        /// Clears every field; a detail view takes its home currency and rate type from its header.
        /// </summary>
        public void RecordClear()
        {
            foreach (var field in _fields) field.Value = field.Definition.Default;
            if (_header != null)
            {
                Fields.get_FieldByID(1).Value = _header.Fields.get_FieldByID(1).Value;
                Fields.get_FieldByID(2).Value = _header.Fields.get_FieldByID(2).Value;
            }
            else
            {
                _pending.Clear();
            }
        }

        private void CheckWritable()
        {
            if (_link.ReadOnly) throw Session.Errors.Raise("The database link is read-only.");
        }

        public void Insert()
        {
            CheckWritable();
            if (Find() != null) throw Session.Errors.Raise(_definition.Table + " record already exists.");
            if (_header != null)
            {
                _header._pending.Add(Row());
                return;
            }
            Database.Add(Row());
            Post();
        }

        public void Update()
        {
            CheckWritable();
            var row = Rows.FirstOrDefault(KeyMatches) ??
                      throw Session.Errors.Raise(_definition.Table + " record does not exist.");
            row.ReplaceWith(Row());
            Post();
        }

        /// <summary>
        /// Writes the pending detail rows after their header, then saves the company file.
        /// </summary>
        private void Post()
        {
            Database.Add(_pending);
            _pending.Clear();
            Session.SaveDatabase();
        }

        public void Browse(string filter, bool ascending)
        {
            // This stub browses only through the query view CS0120, reading the filter as a SELECT
            // statement, so any data view throws here. In the real COM API, ordinary views also
            // accept Browse, with the filter as a view filter expression.
            if (_definition != null)
                throw Session.Errors.Raise("Browse is supported here only by the query view " + QueryViewID + ".");
            _browse = SqlQuery.Run(Database, filter, out var columns);
            _fields = columns.Select((c, i) => new AccpacViewField(new FieldDefinition(i + 1, c, c, tagFieldTypeEnum.aviString))).ToList();
            _cursor = -1;
        }

        /// <summary>
        /// Moves to the next row that Browse selected and puts its values into the fields.
        /// </summary>
        public bool Fetch()
        {
            if (_browse == null || ++_cursor >= _browse.Count) return false;
            for (var i = 0; i < _fields.Count; i++) _fields[i].Value = _browse[_cursor][i];
            return true;
        }

        public void Process()
        {
            // This stub always throws here, whereas the real COM API's Process runs the view's
            // processing action.
            throw Session.Errors.Raise("Process is not supported by this stand-in.");
        }

        public void Close()
        {
            _pending.Clear();
            _browse = null;
        }
    }
}
