/*
 * Expands a call to a user-defined script function into queued lines. Dispatch and the static
 * Queue both look the name up in BlockingManager.main.functions and require the argument count to
 * match the definition. They then substitute each parameter name in every body line and pass the
 * result to BlockingManager.main.Queue. Dispatch works on an already tokenized task and completes
 * itself, while Queue tokenizes a raw command string and completes nothing.
 */
using System.Collections.Generic;

namespace Neighbor 
{
    // Invoke a function
    public class FunctionTask : BlockingTask
    {
        public override void Dispatch()
        {
            if (args.Count < 1)
            {
                BlockingManager.main.LogError("function name not specified: " + raw);
                return;
            }
            string nameValue = args[0];
            
            // find function definition
            if(!BlockingManager.main.functions.ContainsKey(nameValue))
            {
                BlockingManager.main.LogError("function undefined: " + raw);
                return;
            }
            BlockingFunction function = BlockingManager.main.functions[nameValue];
            
            // consume arguments into temporary vars named $0, $1, $2...
            if(function.args.Count != args.Count - 1)
            {
                // Here and in the earlier checks, a failed call logs and returns without Complete,
                // so none of the body is queued.
                BlockingManager.main.LogError("wrong number of arguments: " + raw);
                return;
            }

            // execute lines with replacement
            foreach(string line in function.body)
            {
                string finalLine = line;
                for(int i=0; i<function.args.Count; i++)
                {
                    // This is plain text replacement in parameter order: with parameters $0 and $1
                    // and the call Greet Bob Hi, the line Say $0 $1 becomes Say Bob Hi.
                    finalLine = finalLine.Replace(function.args[i], args[i + 1]);
                }
                BlockingManager.main.Queue(finalLine);
            }
            
            Complete();
        }

        /// <summary>
        /// Does the same expansion as Dispatch for callers that hold only the raw command text,
        /// where the first token is the function name and the rest are its arguments.
        /// </summary>
        public static void Queue(string command)
        {
            // tokenize the command
            List<string> args = BlockingManager.Tokenize(command);

            // find function name
            if (args.Count < 1)
            {
                BlockingManager.main.LogError("function name not specified: " + command);
                return;
            }
            string nameValue = args[0];

            // find function definition
            if (!BlockingManager.main.functions.ContainsKey(nameValue))
            {
                BlockingManager.main.LogError("function undefined: " + command);
                return;
            }
            BlockingFunction function = BlockingManager.main.functions[nameValue];

            // consume arguments into temporary vars named $0, $1, $2...
            if (function.args.Count != args.Count - 1)
            {
                BlockingManager.main.LogError("wrong number of arguments: " + command);
                return;
            }

            // execute lines with replacement
            foreach (string line in function.body)
            {
                string finalLine = line;
                for (int i = 0; i < function.args.Count; i++)
                {
                    finalLine = finalLine.Replace(function.args[i], args[i + 1]);
                }
                BlockingManager.main.Queue(finalLine);
            }
        }
    }
}
