/// <summary>
/// Turns a numeric error code and positional arguments into three display strings (a title, a
/// detail and a hint), which callers read through the public getters after construction. The
/// constructor stores the code, then runs Initialize. Initialize clears the three texts and fills
/// them through a switch on the code, using localized table strings and the arguments. Last, it
/// supplies a default detail wherever a hint has none. Each code reads its own argument positions
/// and types: too few arguments or a wrong boxed type throws during construction. Unlisted codes
/// leave all three texts empty.
/// </summary>
internal sealed class ErrorMessageBuilder {
    /// <summary>
    /// The code is stored before Initialize runs. args is read only by branches that index into it,
    /// so codes such as 100 can be built with no arguments (params then gives an empty array).
    /// </summary>
    public ErrorMessageBuilder(int code, params object[] args) {
        SetCode(code);
        Initialize(code, args);
    }
    public int GetCode() {
        return code;
    }
    internal void SetCode(int value) {
        code = value;
    }
    public string GetTitle() {
        return title;
    }
    internal void SetTitle(string value) {
        title = value;
    }
    public string GetDetail() {
        return detail;
    }
    internal void SetDetail(string value) {
        detail = value;
    }
    public string GetHint() {
        return hint;
    }
    internal void SetHint(string value) {
        hint = value;
    }
    private void Initialize(int code, object[] args) {
        SetTitle(string.Empty);
        SetDetail(string.Empty);
        SetHint(string.Empty);
        // Every branch sets title, detail and hint in turn. Arguments are read by position, and
        // each code decides how many it needs.
        switch(code) {
            case 100:
                SetTitle(Localizer.Translate(StringTable.Get(-1999533735), null));
                SetDetail(string.Empty);
                SetHint(Localizer.Translate(StringTable.Get(-1999533817), null));
                break;
            // args[0] goes through string.Format into the middle of the hint, between translated
            // pieces. Any object, including null, is accepted here, since a null format argument
            // prints as empty.
            case 101: {
                    object value = args[0];
                    SetTitle(Localizer.Translate(StringTable.Get(-1999524418), null));
                    SetDetail(string.Empty);
                    SetHint(
                        Localizer.Translate(StringTable.Get(-1999533782), null) +
                        string.Format(StringTable.Get(-1999533851), value, Localizer.Translate(StringTable.Get(-1999523046), null)) +
                        StringTable.Get(-1999520103) + Localizer.Translate(StringTable.Get(-1999533836), null)
                    );
                    break;
                }
            case 102:
                SetTitle(Localizer.Translate(StringTable.Get(-1999533920), null));
                SetDetail(string.Empty);
                SetHint(Localizer.Translate(StringTable.Get(-1999534005), null));
                break;
            // Code 103 needs two arguments. args[0] is formatted into the title and args[1] into
            // the hint, using the same template pattern as code 101.
            case 103: {
                    object first = args[0];
                    object second = args[1];
                    SetTitle(
                        Localizer.Translate(StringTable.Get(-1999524606), null) +
                        string.Format(StringTable.Get(-1999533975), first, Localizer.Translate(StringTable.Get(-1999523046), null))
                    );
                    SetDetail(string.Empty);
                    SetHint(
                        Localizer.Translate(StringTable.Get(-1999533954), null) +
                        string.Format(StringTable.Get(-1999533851), second, Localizer.Translate(StringTable.Get(-1999523046), null)) +
                        StringTable.Get(-1999520103) + Localizer.Translate(StringTable.Get(-1999533836), null)
                    );
                    break;
                }
            case 104:
                SetTitle(Localizer.Translate(StringTable.Get(-1999534031), null));
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
            case 105:
                SetTitle(Localizer.Translate(StringTable.Get(-1999524850), null));
                SetDetail(string.Empty);
                SetHint(Localizer.Translate(StringTable.Get(-1999533101), null));
                break;
            case 106:
                SetTitle(Localizer.Translate(StringTable.Get(-1999523856), null));
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
            case 107:
                SetTitle(Localizer.Translate(StringTable.Get(-1999524796), null));
                SetDetail(string.Empty);
                // The hint template here is used as read from the table, without translation.
                // args[0] to args[2] must be strings or null, or the casts throw
                // InvalidCastException.
                SetHint(string.Format(StringTable.Get(-1999533068), (string)args[0], (string)args[1], (string)args[2]));
                break;
            // Codes 108, 109 and 112 leave the hint empty when args[1] is null or empty, so the
            // check after the switch adds no default detail for them. Otherwise args[0] and
            // args[1] fill a shared translated template.
            case 108: {
                    string name = (string)args[0];
                    string text = (string)args[1];
                    SetTitle(Localizer.Translate(StringTable.Get(-1999523856), null));
                    SetDetail(string.Empty);
                    SetHint(string.IsNullOrEmpty(text) ? string.Empty :
                        string.Format(Localizer.Translate(StringTable.Get(-1999533279), null), name, text));
                    break;
                }
            case 109: {
                    string name = (string)args[0];
                    string text = (string)args[1];
                    SetTitle(Localizer.Translate(StringTable.Get(-1999533361), null));
                    SetDetail(string.Empty);
                    SetHint(string.IsNullOrEmpty(text) ? string.Empty :
                        string.Format(Localizer.Translate(StringTable.Get(-1999533279), null), name, text));
                    break;
                }
            case 110:
                SetTitle(Localizer.Translate(StringTable.Get(-1999533327), null));
                // Detail is taken directly from args[0]. If that is null or empty and the
                // translated hint is not, the check after the switch replaces it with the default
                // detail.
                SetDetail((string)args[0]);
                SetHint(Localizer.Translate(StringTable.Get(-1999533431), null));
                break;
            case 111: {
                    string name = (string)args[0];
                    // args[1] and args[2] must be boxed ints, not longs or other numeric types, or
                    // unboxing throws. They are formatted into a range string that fills the
                    // second placeholder of the title after args[0].
                    int num = (int)args[1];
                    int num2 = (int)args[2];
                    string range = string.Format(
                        StringTable.Get(-1999533403), num, num2);
                    SetTitle(string.Format(Localizer.Translate(StringTable.Get(-1999533387), null), name, range));
                    SetDetail(string.Empty);
                    SetHint(string.Empty);
                    break;
                }
            case 112: {
                    string name = (string)args[0];
                    string text = (string)args[1];
                    SetTitle(string.Format(Localizer.Translate(StringTable.Get(-1999533488), null), name));
                    SetDetail(string.Empty);
                    SetHint(string.IsNullOrEmpty(text) ? string.Empty :
                        string.Format(Localizer.Translate(StringTable.Get(-1999533279), null), name, text));
                    break;
                }
            case 113:
                SetTitle(string.Format(
                    Localizer.Translate(StringTable.Get(-1999533460), null), (string)args[0]));
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
            case 114:
                SetTitle(string.Format(Localizer.Translate(StringTable.Get(-1999533560), null), (string)args[0]));
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
            // Codes 116 and 198 show args[0] verbatim as the title, with no translation.
            case 116:
                SetTitle((string)args[0]);
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
            case 117:
                SetTitle(
                    Localizer.Translate(StringTable.Get(-1999533488), null) + StringTable.Get(-1999520422) +
                    Localizer.Translate(StringTable.Get(-1999531269), null));
                SetDetail(string.Empty);
                SetHint(Localizer.Translate(StringTable.Get(-1999533531), null));
                break;
            case 120: {
                    string key = (string)args[0];
                    // A null or empty args[0] falls back to a table string. The resulting key is
                    // then itself passed to Translate to get the template for the detail.
                    key = (!string.IsNullOrEmpty(key)) ? key : StringTable.Get(-1999505963);
                    string text = (string)args[1];
                    // When args[1] is empty, the detail stays empty and the hint gets no suffix.
                    // The check after the switch may then still give a detail, because this hint
                    // always starts with translated text.
                    bool flag = !string.IsNullOrEmpty(text);
                    object value = args[2];
                    SetTitle(string.Format(Localizer.Translate(StringTable.Get(-1999505927), null), value));
                    SetDetail(!flag ? string.Empty :
                        string.Format(Localizer.Translate(key, null), text));
                    SetHint(
                        Localizer.Translate(StringTable.Get(-1999506012), null) + (!flag ? string.Empty :
                        StringTable.Get(-1999506089) + Localizer.Translate(StringTable.Get(-1999506084), null)));
                    break;
                }
            case 150: {
                    string name = (string)args[0];
                    // Code 150 leaves the title empty and formats args[0] into the tail of the
                    // hint.
                    SetTitle(string.Empty);
                    SetDetail(Localizer.Translate(StringTable.Get(-1999506174), null));
                    SetHint(Localizer.Translate(StringTable.Get(-1999506156), null) + string.Format(
                        StringTable.Get(-1999506117), name));
                    break;
                }
            case 196:
                SetTitle(Localizer.Translate(StringTable.Get(-1999534472), null));
                SetDetail(string.Empty);
                SetHint(Localizer.Translate(StringTable.Get(-1999506236), null));
                break;
            case 197:
                SetTitle(Localizer.Translate(StringTable.Get(-1999534472), null));
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
            case 198:
                SetTitle((string)args[0]);
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
            case 199:
                SetTitle(Localizer.Translate(StringTable.Get(-1999506257), null));
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
            // -1 and every code not listed, such as 115 or 118, end with all three texts empty.
            case -1:
            default:
                SetTitle(string.Empty);
                SetDetail(string.Empty);
                SetHint(string.Empty);
                break;
        }
        // This runs after every branch: a non-empty hint with an empty detail gets a translated
        // default detail. For example, code 100 gets it whenever its translated hint is non-empty,
        // while code 104, whose hint is empty, keeps an empty detail.
        if(string.IsNullOrEmpty(GetDetail()) && !string.IsNullOrEmpty(
                GetHint())) {
            SetDetail(Localizer.Translate(StringTable.Get(-1999506364), null));
        }
    }
    /// <summary>
    /// The fields start as 0 and empty strings; the constructor overwrites all of them.
    /// </summary>
    private int code = 0;
    private string title = string.Empty;
    private string detail = string.Empty;
    private string hint = string.Empty;
}
