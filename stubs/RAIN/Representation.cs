// Stand-in for RAIN (AI middleware): RAIN.Representation - an Expression is a literal (number, true/false, quoted string) or a memory variable name.
using System;
using System.Globalization;
using RAIN.Memory;

namespace RAIN.Representation {
    [Serializable]
    public class Expression {
        public string ExpressionAsEntered;

        public Expression() { }
        public Expression(string expression) { ExpressionAsEntered = expression; }

        private string Text { get { return (ExpressionAsEntered ?? "").Trim(); } }

        public bool IsValid { get { return Text.Length > 0; } }

        public bool IsVariable {
            get {
                string text = Text;
                if (text.Length == 0 || text == "true" || text == "false" || !(char.IsLetter(text[0]) || text[0] == '_')) return false;
                foreach (char c in text) if (!(char.IsLetterOrDigit(c) || c == '_')) return false;
                return true;
            }
        }

        public string VariableName { get { return IsVariable ? Text : null; } }

        public T Evaluate<T>(float deltaTime, RAINMemory memory) {
            object value = IsVariable ? (memory != null ? memory.GetItem(Text) : null) : Literal();
            if (value is T) return (T)value;
            if (value == null) return default(T);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only a quoted string, true, false or a float counts as a literal here. Text with
        /// operators, such as speed * 2, is neither a variable nor a literal, so Literal returns
        /// null and Evaluate gives default(T), whereas RAIN evaluates such expressions.
        /// </summary>
        private object Literal() {
            string text = Text;
            if (text.Length >= 2 && (text[0] == '"' || text[0] == '\'') && text[text.Length - 1] == text[0]) return text.Substring(1, text.Length - 2);
            if (text == "true") return true;
            if (text == "false") return false;
            float number;
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
            return null;
        }
    }
}
