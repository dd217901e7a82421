/*
 * Recognises a 28-character header made of "2A", then exactly 24 letters, digits or underscores,
 * then "2A", through the Regex runner model. DataHeader sets the pattern, one capture slot and a
 * factory. The engine gets a DataHeaderRunner from the factory, uses FindFirstChar to jump to each
 * candidate "2A" and calls Go to try a fixed-length match there. Go records group 0 on success. On
 * failure it unwinds its track stack to restore the start position.
 */
using System.Text.RegularExpressions;

namespace ICardServerCode.DataCard {
    public class DataHeader : Regex {
        /// <summary>
        /// Sets the protected Regex fields directly, then calls InitializeReferences once all of
        /// them are in place.
        /// </summary>
        public DataHeader() {
            this.pattern = "2A\\w{24}2A";
            this.roptions = RegexOptions.Compiled;
            this.factory = new DataHeaderFactory();
            // There is one capture slot, group 0, which is the whole match, because the pattern
            // has no inner groups.
            this.capsize = 1;
            InitializeReferences();
        }
    }

    internal class DataHeaderFactory : RegexRunnerFactory {

        protected override RegexRunner CreateInstance() {
            return new DataHeaderRunner();
        }
    }

    internal class DataHeaderRunner : RegexRunner {
        protected override void Go() {
            string runtext = this.runtext;
            int runtextend = this.runtextend;
            int runtextpos = this.runtextpos;
            int[] runtrack = this.runtrack;
            int runtrackpos = this.runtrackpos;
            int[] runstack = this.runstack;
            int runstackpos = this.runstackpos;
            int pos;

            // set start
            runtrack[--runtrackpos] = runtextpos;
            // Track entry 0, paired with the saved start position, lets backtracking restore
            // runtextpos and report failure at this start.
            runtrack[--runtrackpos] = 0;
            runstack[--runstackpos] = runtextpos;
            // Entry 1 records that the start was pushed on runstack, so backtracking pops it
            // again.
            runtrack[--runtrackpos] = 1;

            // match "2A"
            bool matched = runtextend - runtextpos >= 2 && runtext[runtextpos] == '2' && runtext[runtextpos + 1] == 'A';
            if (matched) {
                runtextpos += 2;
                // match \w{24}
                matched = runtextend - runtextpos >= 24;
            }
            if (matched) {
                runtextpos += 24;
                int i = 24;
                // Checks the 24 characters from last to first. The first one that is not a letter,
                // digit or underscore sets matched to false.
                while (matched && --i >= 0)
                    matched = char.IsLetterOrDigit(runtext[runtextpos - 24 + i]) || runtext[runtextpos - 24 + i] == '_';
            }
            if (matched) {
                // match "2A"
                matched = runtextend - runtextpos >= 2 && runtext[runtextpos] == '2' && runtext[runtextpos + 1] == 'A';
            }
            if (matched) {
                runtextpos += 2;

                // capture group 0
                pos = runstack[runstackpos++];
                Capture(0, pos, runtextpos);
                // Entry 2 lets a later backtrack push the start back on runstack and undo the
                // capture.
                runtrack[--runtrackpos] = pos;
                runtrack[--runtrackpos] = 2;

                this.runtextpos = runtextpos;
                return;
            }

            // backtrack
            while (true) {
                // The locals are written back before EnsureStorage, which may enlarge the arrays,
                // and are then reloaded from the fields.
                this.runtrackpos = runtrackpos;
                this.runstackpos = runstackpos;
                EnsureStorage();
                runtrackpos = this.runtrackpos;
                runstackpos = this.runstackpos;
                runtrack = this.runtrack;
                runstack = this.runstack;

                switch (runtrack[runtrackpos++]) {
                    case 1: {
                            ++runstackpos;
                            break;
                        }
                    case 2: {
                            runstack[--runstackpos] = runtrack[runtrackpos++];
                            Uncapture();
                            break;
                        }
                    // Entry 0 restores the start position and returns without a capture, so the
                    // match fails at this start.
                    default: {
                            this.runtextpos = runtrack[runtrackpos++];
                            return;
                        }
                }
            }
        }

        protected override bool FindFirstChar() {
            string runtext = this.runtext;
            int runtextend = this.runtextend;
            // Looks at the second character of each candidate pair. In "xy2A", position 1 ('y')
            // jumps to 3, where 'A' follows '2', so runtextpos becomes 2.
            int runtextpos = this.runtextpos + 1;

            // scan for "2A", checking the second character first
            while (runtextpos < runtextend) {
                char ch = runtext[runtextpos];
                if (ch == 'A') {
                    if (runtext[runtextpos - 1] == '2') {
                        this.runtextpos = runtextpos - 1;
                        return true;
                    }
                    runtextpos += 1;
                } else if (ch == '2') {
                    runtextpos += 1;
                } else {
                    // A character that is neither '2' nor 'A' cannot be part of any "2A" that
                    // includes it, so the scan moves ahead two positions.
                    runtextpos += 2;
                }
            }

            // No match
            this.runtextpos = runtextend;
            return false;
        }

        protected override void InitTrackCount() {
            runtrackcount = 3;
        }
    }
}
