/*
 * Exception whose message lists a property name, the expected and the given key-value pairs, and
 * an extra note. CompressToMessage builds that text so it can be handed to the base constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Property {

    public class InvalidPropertyDefinitionException : Exception {

        public InvalidPropertyDefinitionException(PropertyName p, Dictionary<string, string> expected, Dictionary<string, string> given, string extraMessage)
            : base(CompressToMessage(p, expected, given, extraMessage)) {
        }


        private static string CompressToMessage(PropertyName p, Dictionary<string, string> expected, Dictionary<string, string> given, string extraMessage) {

            string expectedString = string.Empty;
            foreach (var entry in expected) {
                // Each pair becomes one line, so key speed with value 5 gives the line
                // 'speed'='5'.
                expectedString += "'" + entry.Key + "'='" + entry.Value + "'\n";
            }

            string givenString = string.Empty;
            foreach (var entry in given) {
                givenString += "'" + entry.Key + "'='" + entry.Value + "'\n";
            }

            string message = p + "\n\nExpected:\n" + expectedString + " \nGiven:\n" + givenString + " \nExtra message:\n" + extraMessage + "\n";
            return message;
        }
    }

}
