using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using IDManager.DataContracts;
using IDManager.ServiceContracts;

namespace IDManager.ServiceImplementation
{
    /// <summary>
    /// The ID service: issues, shows and takes back the IDs of the stored counters.
    /// </summary>
    public class IDManager : IIDManager
    {
        /// <summary>
        /// Hands out the first released ID, else moves the counter on and saves it.
        /// </summary>
        public string GetNextID(string name, NameValuePair[] context)
        {
            return CounterStore.Use(true, counters =>
            {
                StoredCounter stored = Lookup(counters, name, context);
                if (stored.ReleasedValues.Count > 0)
                {
                    string released = stored.ReleasedValues[0];
                    stored.ReleasedValues.RemoveAt(0);
                    return released;
                }
                stored.Counter = Advance(stored.Counter);
                return stored.Counter.CurrentValue;
            });
        }

        /// <summary>
        /// The ID that GetNextID would return now; nothing is changed.
        /// </summary>
        public string ShowNextID(string name, NameValuePair[] context)
        {
            return CounterStore.Use(false, counters =>
            {
                StoredCounter stored = Lookup(counters, name, context);
                return stored.ReleasedValues.Count > 0 ? stored.ReleasedValues[0] : Advance(stored.Counter).CurrentValue;
            });
        }

        /// <summary>
        /// Puts an issued ID back, to be handed out again by GetNextID.
        /// </summary>
        public void ReleaseID(string name, NameValuePair[] context, string value)
        {
            CounterStore.Use(true, counters =>
            {
                StoredCounter stored = Lookup(counters, name, context);
                if (!stored.Counter.CanReleaseID)
                {
                    CounterNotReleasableException fault = new CounterNotReleasableException();
                    throw new FaultException<CounterNotReleasableException>(fault, fault.ErrorMessage);
                }
                List<string> values = Split(Parts(stored.Counter), 0, value ?? "");
                if (values == null || string.IsNullOrEmpty(stored.Counter.CurrentValue) || Compare(values, stored.Counter) > 0 || stored.ReleasedValues.Contains(value))
                {
                    InvalidValueException fault = new InvalidValueException("Invalid value: " + value);
                    throw new FaultException<InvalidValueException>(fault, fault.ErrorMessage);
                }
                stored.ReleasedValues.Add(value);
                return true;
            });
        }

        /// <summary>
        /// The stored counter with this name and context, when it is valid now.
        /// </summary>
        private static StoredCounter Lookup(List<StoredCounter> counters, string name, NameValuePair[] context)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw CounterStore.InvalidParameters("The counter's name is missing.");
            }
            StoredCounter stored = CounterStore.Find(counters, name, context);
            DateTime now = DateTime.Now;
            if ((stored.Counter.ValabilityStart != DateTime.MinValue && now < stored.Counter.ValabilityStart)
                || (stored.Counter.ValabilityEnd != DateTime.MinValue && now > stored.Counter.ValabilityEnd))
            {
                CounterExpiredException fault = new CounterExpiredException();
                throw new FaultException<CounterExpiredException>(fault, fault.ErrorMessage);
            }
            return stored;
        }

        /// <summary>
        /// A copy of counter moved on to its next ID. The first ID takes every StartValue; after
        /// that the last incremental part adds its Step and, when it would pass its EndValue, goes
        /// back to its StartValue while the part before it adds its own, like an odometer.
        /// </summary>
        private static CounterInfo Advance(CounterInfo counter)
        {
            CounterInfo next = counter.Clone();
            IncrementalComponent[] parts = next.IncrementalComponents.OrderBy(p => p.Position).ToArray();
            if (string.IsNullOrEmpty(counter.CurrentValue))
            {
                foreach (IncrementalComponent part in parts)
                {
                    part.CurrentValue = part.StartValue;
                }
            }
            else
            {
                int i = parts.Length - 1;
                string value;
                while ((value = Add(parts[i])) == null || StrUtil.StrCom(value, parts[i].EndValue) > 0)
                {
                    if (i == 0)
                    {
                        CounterOverflowException fault = new CounterOverflowException();
                        throw new FaultException<CounterOverflowException>(fault, fault.ErrorMessage);
                    }
                    parts[i].CurrentValue = parts[i].StartValue;
                    i--;
                }
                parts[i].CurrentValue = value;
            }
            next.CurrentValue = string.Concat(Parts(next).Select(p => p is FixedComponent ? ((FixedComponent)p).Value : ((IncrementalComponent)p).CurrentValue));
            return next;
        }

        /// <summary>
        /// The part's CurrentValue plus its Step: digits by arithmetic, letters by StrUtil.StrAdd,
        /// which gives null when they run out.
        /// </summary>
        private static string Add(IncrementalComponent part)
        {
            if (StrUtil.GetType(part.StartValue) == -1)
            {
                return StrUtil.StrAdd(part.CurrentValue, part.Step);
            }
            return Digits(part, long.Parse(part.CurrentValue, CultureInfo.InvariantCulture) + part.Step);
        }

        /// <summary>
        /// A number as a digit part shows it: padded with zeros to its StartValue's length.
        /// </summary>
        private static string Digits(IncrementalComponent part, long number)
        {
            return number.ToString(CultureInfo.InvariantCulture).PadLeft(part.StartValue.Length, '0');
        }

        /// <summary>
        /// The counter's fixed and incremental parts in Position order.
        /// </summary>
        private static List<object> Parts(CounterInfo counter)
        {
            return (counter.FixedComponents ?? new FixedComponent[0]).Select(f => new { f.Position, Part = (object)f })
                .Concat(counter.IncrementalComponents.Select(p => new { p.Position, Part = (object)p }))
                .OrderBy(p => p.Position)
                .Select(p => p.Part)
                .ToList();
        }

        /// <summary>
        /// Reads value as an ID of the parts from index on: the values of their incremental parts
        /// in order, or null when value is not made of those parts.
        /// </summary>
        private static List<string> Split(List<object> parts, int index, string value)
        {
            if (index == parts.Count)
            {
                return value.Length == 0 ? new List<string>() : null;
            }
            FixedComponent fixedPart = parts[index] as FixedComponent;
            if (fixedPart != null)
            {
                string text = fixedPart.Value ?? "";
                return value.StartsWith(text, StringComparison.Ordinal) ? Split(parts, index + 1, value.Substring(text.Length)) : null;
            }
            for (int length = 1; length <= value.Length; length++)
            {
                string candidate = value.Substring(0, length);
                List<string> rest = Issuable((IncrementalComponent)parts[index], candidate) ? Split(parts, index + 1, value.Substring(length)) : null;
                if (rest != null)
                {
                    rest.Insert(0, candidate);
                    return rest;
                }
            }
            return null;
        }

        /// <summary>
        /// True when the part can take value: of its kind, between its StartValue and EndValue, a
        /// whole number of Steps from its StartValue and written as the part writes it.
        /// </summary>
        private static bool Issuable(IncrementalComponent part, string value)
        {
            int type = StrUtil.GetType(part.StartValue);
            if (StrUtil.GetType(value) != type || StrUtil.StrCom(value, part.StartValue) < 0 || StrUtil.StrCom(value, part.EndValue) > 0)
            {
                return false;
            }
            if (type == -1)
            {
                return value.Length == part.StartValue.Length && StrUtil.StrSub(value, part.StartValue) % part.Step == 0;
            }
            long number;
            return long.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out number)
                && value == Digits(part, number)
                && (number - long.Parse(part.StartValue, CultureInfo.InvariantCulture)) % part.Step == 0;
        }

        /// <summary>
        /// Compares the incremental values of an ID with the counter's last issued ones, part by
        /// part in Position order.
        /// </summary>
        private static int Compare(List<string> values, CounterInfo counter)
        {
            IncrementalComponent[] parts = counter.IncrementalComponents.OrderBy(p => p.Position).ToArray();
            for (int i = 0; i < parts.Length; i++)
            {
                int result = StrUtil.StrCom(values[i], parts[i].CurrentValue);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }
    }
}
