/*
 * Configures the app from the folder in the first argument, or else the executable's folder,
 * printing each step's timing, then prints every configuration key and value.
 */
using System;
using Garretor.App;
using Microsoft.Extensions.Configuration;

var builder = new DefaultAppBuilder();
builder.StepMessage += (sender, step) =>
    Console.WriteLine($"步骤 {step.StepName} {(step.IsStart ? "开始" : "结束")} {(step.IsStart ? step.BeginTime : step.EndTime):HH:mm:ss.fff}");

builder.Config(args, args.Length > 0 ? args[0] : AppContext.BaseDirectory);

foreach (var item in builder.GetConfiguration().AsEnumerable())
{
    Console.WriteLine($"{item.Key} = {item.Value}");
}
